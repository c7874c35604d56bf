using UnityEngine;

public class Weapon
{
    public int damage = 1;
    /// <summary>
    /// Durability is set up here but nothing reads it.
    /// </summary>
    public Count durability = new Count(10);
}
