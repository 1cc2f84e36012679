/// <summary>
/// Game modes; a button passes the value as an int, so BALL_1 is 0 and BALL_25 is 1.
/// </summary>
public enum TypeMode
{
    BALL_1,
    BALL_25
}
