/// <summary>
/// The kind of ground on an overworld map tile.
/// </summary>
public enum TileType
{
	Grass,
}
