/*
 * Serializable save data: bricks and ball items stored by grid row and column, plus game-over
 * flag, score, ball count, horizontal position and mode.
 */
using System.Collections.Generic;

[System.Serializable]
public class BrickModel
{
    public int Row;
    public int Col;
    public int HP;
    /// <summary>
    /// Index into BrickManager's color list, used to restore the same color.
    /// </summary>
    public int IndexColor;
}

[System.Serializable]
public class BallItemModel
{
    public int Row;
    public int Col;
}

[System.Serializable]
public class SaveGame
{
    public bool IsGameOver;
    public int NumberBall;
    public int Score;
    public float PosX;
    public TypeMode ModeGame;
    public List<BrickModel> ListBrick = new List<BrickModel>(10);
    public List<BallItemModel> ListBallItem = new List<BallItemModel>(10);
}
