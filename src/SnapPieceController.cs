using SnapAndPlug;
using UnityEngine;

/// <summary>
/// One editor piece: its id, placement and sockets. Sockets are shown only for the Connect tool;
/// a shown socket can be tapped, a hidden one cannot.
/// </summary>
public class SnapPieceController : MonoBehaviour
{
	public string id;
	public Color colorSocket = Color.white;
	public Color colorSocketSelected = Color.green;

	private SnapPiece snapPiece;

	void Awake()
	{
		snapPiece = GetComponent<SnapPiece>();
	}

	/// <summary>
	/// Places the piece (rotation as Euler angles) and hides its sockets.
	/// </summary>
	public void Initialize(string id, Vector3 position, Vector3 rotation, Vector3 scale)
	{
		this.id = id;
		transform.position = position;
		transform.eulerAngles = rotation;
		transform.localScale = scale;
		DisableSockets();
	}

	public Transform GetTransform()
	{
		return transform;
	}

	public SnapPiece GetSnapPiece()
	{
		return snapPiece;
	}

	/// <summary>
	/// Moves this piece so its socket meets the other piece's socket, and joins the two.
	/// </summary>
	public void ConnectSocket(SnapSocket socket, SnapSocket otherSocket)
	{
		socket.ConnectByMovingToJoinDoorway(otherSocket, 0, true);
	}

	/// <summary>
	/// Parts this piece from every piece it is joined to, on both sides of each connection.
	/// </summary>
	public void DisconnectSockets()
	{
		foreach (SnapSocket socket in snapPiece.sockets) {
			if (socket.isConnected) {
				SnapSocket other = socket.socketConnectedTo;
				other.isConnected = false;
				other.socketConnectedTo = null;
				socket.isConnected = false;
				socket.socketConnectedTo = null;
			}
		}
	}

	/// <summary>
	/// Shows the free sockets.
	/// </summary>
	public void UpdateSockets()
	{
		foreach (SnapSocket socket in snapPiece.sockets)
			ShowSocket(socket, !socket.isConnected, false);
	}

	/// <summary>
	/// Shows only the free sockets that could join the selected socket of another piece: none when
	/// this piece is already joined to that piece.
	/// </summary>
	public void UpdateSockets(SnapSocket selectedSocket)
	{
		bool joined = IsConnectedTo(selectedSocket.roomCurrent);
		foreach (SnapSocket socket in snapPiece.sockets)
			ShowSocket(socket, !joined && !socket.isConnected, false);
	}

	/// <summary>
	/// On the piece that owns the selected socket: only that socket stays shown, highlighted.
	/// </summary>
	public void SelectSocket(SnapSocket selectedSocket)
	{
		foreach (SnapSocket socket in snapPiece.sockets)
			ShowSocket(socket, socket == selectedSocket, socket == selectedSocket);
	}

	public void DisableSockets()
	{
		foreach (SnapSocket socket in snapPiece.sockets)
			socket.gameObject.SetActive(false);
	}

	private bool IsConnectedTo(SnapPiece piece)
	{
		foreach (SnapSocket socket in snapPiece.sockets) {
			if (socket.isConnected && socket.socketConnectedTo.roomCurrent == piece)
				return true;
		}
		return false;
	}

	private void ShowSocket(SnapSocket socket, bool show, bool selected)
	{
		socket.gameObject.SetActive(show);
		socket.GetComponent<Renderer>().material.color = selected ? colorSocketSelected : colorSocket;
	}
}
