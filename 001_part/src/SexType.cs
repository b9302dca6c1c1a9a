/// <summary>
/// Same numbers as GlobalData.SEX: 0 female, 1 male.
/// </summary>
public enum SexType
{
    Girl = 0,
    Boy = 1
}
