/// <summary>
/// Marker for what the player can reach and use: NPCs, food and water.
/// </summary>
public interface IInterractable
{
}
