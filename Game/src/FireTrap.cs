/*
 * Runs a repeating fire trap: during play outside player select it waits a random time, moves to a
 * random player, plays its animation and damages nearby players partway through, then rearms. The
 * timerActive flag, set when the wait starts and cleared when the animation ends, keeps one cycle
 * running at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireTrap : MonoBehaviour
{
    public int damage = 10;
    public Animator trapAnim;
    public Vector2 timeThreshHold;
    public float trapRadius = 1.5f;
    private bool timerActive = false;
    public float elapsedTime;
    public float timeUntilTrigger;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!timerActive && GameManager.instance.InGame() && !GameManager.instance.InPlayerSelect())
        {
            StartCoroutine(SpawnTrap());
        }
    }

    IEnumerator SpawnTrap()
    {
        if (!timerActive && GameManager.instance.InGame() && !GameManager.instance.InPlayerSelect())
        {
            timerActive = true;
            elapsedTime = 0;
            // Random.Range with floats includes both ends, so with timeThreshHold (2, 5) the wait
            // is anywhere from 2 to 5 seconds.
            timeUntilTrigger = Random.Range(timeThreshHold.x, timeThreshHold.y);
            while (elapsedTime < timeUntilTrigger)
            {
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();

                if (elapsedTime >= timeUntilTrigger)
                {
                    Vector3 position = GameManager.instance.GetRandomPlayer().transform.position;
                    StartCoroutine(ActivateTrap(position));
                }
            }
        }
    }

    IEnumerator ActivateTrap(Vector3 position)
    {
        trapAnim.enabled = true;
        transform.position = position;
        trapAnim.Rebind();
        trapAnim.Play(0);

        // Damage lands once, at 45% of the clip, against the position captured when the trap
        // fired, so a player who has moved out of range by then is spared.
        yield return new WaitUntil(() => trapAnim.GetCurrentAnimatorStateInfo(0).normalizedTime >= .45);
        foreach (PlayerCharacter player in GameManager.instance.GetCurrentPlayers())
        {
            if (Vector3.Distance(player.transform.position, position) <= trapRadius)
            {
                player.health.TakeDamage(damage);
            }
        }

        yield return new WaitUntil(() => trapAnim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1);
        timerActive = false;
        trapAnim.enabled = false;
    }
}
