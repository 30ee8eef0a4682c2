/*
 * Progress of a puzzle pack. The value is also the frame of the pack's status sprite
 * (LevelPack.packStatus), so the numbers are fixed.
 */
public enum PackStatus
{
    Unplayed = 0,
    Incomplete = 1,
    Complete = 2,
    Perfect = 3,
    Locked = 4
}
