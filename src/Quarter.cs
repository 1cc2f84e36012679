/// <summary>
/// Where point B lies from point A: Quarter1 right and above, Quarter2 right and below, Quarter3
/// left and below, Quarter4 left and above.
/// </summary>
public enum Quarter
{
    Quarter1,
    Quarter2,
    Quarter3,
    Quarter4
}
