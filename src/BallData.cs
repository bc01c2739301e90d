/*
 * Serializable save record of a ball's upgrade level, with -1 for a locked ball.
 */
using System;

[Serializable]
public class BallData
{
    public int Level;
}
