using System;
using System.Collections.Generic;

/// <summary>
/// The category menu (appCate_new.json): the groups of each sex, and its version.
/// </summary>
[Serializable]
public class TypeCate
{
    public string version = string.Empty;
    public List<largeClass> male = new List<largeClass>();
    public List<largeClass> female = new List<largeClass>();
}
