using System.Collections.Generic;

/// <summary>
/// The data files to fetch, from the server's file list.
/// </summary>
public class LocalFileJson
{
    public List<string> files = new List<string>();
}
