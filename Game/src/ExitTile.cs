/*
 * Marks exit tiles as a separate Tile type, adding no behavior.
 */
using UnityEngine;

/// <summary>
/// Inherits Tile's random sprite choice at Start.
/// </summary>
public class ExitTile : Tile
{

}
