/*
 * Holds a category group's name and its smallClass list; the group is built either empty or from
 * both values.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A category group and its categories.
/// </summary>
[Serializable]
public class largeClass
{
    public string cateName = string.Empty;
    public List<smallClass> sortClass = new List<smallClass>();

    public largeClass()
    {
    }

    public largeClass(string _cateName, List<smallClass> _sortClass)
    {
        cateName = _cateName;
        // The caller's list is kept by reference, not copied, and a null argument replaces the
        // default empty list.
        sortClass = _sortClass;
    }
}
