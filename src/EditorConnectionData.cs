/// <summary>
/// Two joined sockets, each named by its piece's id and the socket's object name.
/// </summary>
public class EditorConnectionData
{
	public string Element1Id { get; set; }
	public string Socket1Name { get; set; }
	public string Element2Id { get; set; }
	public string Socket2Name { get; set; }
}
