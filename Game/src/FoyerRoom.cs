/*
 * Sets up the starting room. Waking marks its enemies as generated and sets the first connection
 * to north. It then adds one to three more random directions, each not already in the list. Its
 * first door frame is the boss door.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class FoyerRoom : Room
{
	public Animator animator;
	
	public Transform BossDoor { get { return _doorFrames[0].transform; } }

	public void UnlockBossDoor()
	{
		animator.SetTrigger("open");
	}

	protected override void Awake()
	{
		base.Awake();

		enemies_generated = true;
		

		int availableConnectionCount = Random.Range(1, 4);
		
		Debug.Log(string.Format("Foyer Room connections: {0}", availableConnectionCount));

		// Ensure first connection is north
		_availableConnections[0] = DOOR_DIRECTION.NORTH;

		for (int i = 0; i < availableConnectionCount; i++)
		{
			DOOR_DIRECTION d;
			// Find one not being used already
			do
				d = (DOOR_DIRECTION)Random.Range(0, 4);
			while (
					_availableConnections.Contains (d)
				);
			_availableConnections.Add (d);
		}
	}
}
