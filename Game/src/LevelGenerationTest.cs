using UnityEngine;

public class LevelGenerationTest : MonoBehaviour
{
	/// <summary>
	/// Builds level 0 on start, without the game flow.
	/// </summary>
	void Start()
	{
		// Create the new level
		LevelFactory.Instance.CreateLevel(level_number:0);
	}
}
