using UnityEngine;

public class Weapon
{
    public int damage = 1;
    /// <summary>
    /// Durability is set up here but not used by the shown code.
    /// </summary>
    public Count durability = new Count(10);
}
