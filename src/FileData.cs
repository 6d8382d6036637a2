using System;

/// <summary>
/// A saved file as the file browser lists it.
/// </summary>
public class FileData
{
	public string Name { get; set; }
	public DateTimeOffset DateCreated { get; set; }
}
