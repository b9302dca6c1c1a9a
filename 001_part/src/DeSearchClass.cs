using System;
using System.Collections.Generic;

/// <summary>
/// The image search's reply, best hit first.
/// </summary>
[Serializable]
public class DeSearchClass
{
    public List<searchResult> result = new List<searchResult>();
}
