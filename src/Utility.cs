/*
 * Static helpers for vector angles and quarters, vector length, int/bool flags and minute:second
 * text.
 */
using UnityEngine;

public class Utility
{
    //Helper
    public static float CalculateAngel(Vector2 pointA, Vector2 pointB)
    {
        float angleResult = 0;
        // The dot product is taken as an absolute value, so the angle is folded into 0 to 90
        // degrees; for example (1,0) and (-1,0) give 0, not 180.
        float tuSo = Mathf.Abs(pointA.x * pointB.x + pointA.y * pointB.y);
        float mauSo1 = Mathf.Sqrt(Mathf.Pow(pointA.x, 2) + Mathf.Pow(pointA.y, 2));
        float mauSo2 = Mathf.Sqrt(Mathf.Pow(pointB.x, 2) + Mathf.Pow(pointB.y, 2));

        float cosAngle = tuSo / (mauSo1 * mauSo2);
        float temp = Mathf.Acos(Mathf.Clamp01(cosAngle));
        // 57.295776 is degrees per radian.
        angleResult = temp * 57.295776f;
        return angleResult;
    }

    public static Quarter CalcuateQuater(Vector2 pointA, Vector2 pointB)
    {
        Quarter quarter = Quarter.Quarter1;
        // Equal x falls to the left branch and equal y to the lower quarter, so B straight above A
        // gives Quarter4.
        if (pointB.x > pointA.x) //Ben phai
        {
            quarter = pointB.y > pointA.y ? Quarter.Quarter1 : Quarter.Quarter2;
        }
        else //Ben trai
        {
            quarter = pointB.y > pointA.y ? Quarter.Quarter4 : Quarter.Quarter3;
        }

        return quarter;
    }

    public static float CalculateLength(Vector2 vector)
    {
        float length = 0;
        length = Mathf.Sqrt(Mathf.Pow(vector.x, 2) + Mathf.Pow(vector.y, 2));

        return length;
    }

    public static bool ConvertIntToBool(int nValue)
    {
        // The mapping is inverted: 0 means true and any other value false. ConvertBoolToInt
        // matches it, giving 0 for true and 1 for false.
        return nValue == 0 ? true : false;
    }

    public static int ConvertBoolToInt(bool bValue)
    {
        return bValue ? 0 : 1;
    }

    public static string ConvertToTime(int nTime)
    {
        string strTime = string.Empty;
        // For example, 125 gives 2 minutes and 5 seconds, shown as 2:05; minutes are neither
        // padded nor capped.
        int nMinute = nTime / 60;
        int nSecond = nTime % 60;
        string strIntTime = nSecond < 10 ? "0" + nSecond.ToString() : nSecond.ToString();
        strTime = nMinute + ":" + strIntTime;
        return strTime;
    }
}
