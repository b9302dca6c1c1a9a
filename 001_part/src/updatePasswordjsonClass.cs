using System;

/// <summary>
/// The body of nortevelApi.updatePassword.
/// </summary>
[Serializable]
public class updatePasswordjsonClass
{
    public string accesstoken = string.Empty;
    public string new_password = string.Empty;
}
