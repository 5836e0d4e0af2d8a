/// <summary>
/// Which way LaserSpawner and LaserSequencer lay their lasers: Horizontal crosses from side to
/// side (0 left / 1 right), Vertical from bottom to top (0 up / 1 down).
/// </summary>
public enum LaserType
{
    Horizontal,
    Vertical
}
