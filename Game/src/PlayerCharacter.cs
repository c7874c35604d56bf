/*
 * Drives the player: Awake links input events to dodging, health setup and door use, and each
 * Update moves the body with the latest move input. Trigger callbacks track door zones, showing a
 * hint and remembering the door's name for the use action, and trap zones, dealing periodic damage
 * while the player stays inside.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class PlayerCharacter : Character
{
    public Animator spawnAnim;

    [SerializeField] private Image hintImage;

    private CharacterInputController _inputController;
    public CharacterInputController inputController
    {
        get
        {
            if (_inputController == null)
            {
                // The controller is added rather than looked up, and the field caches it so later
                // calls, including CharacterCombat's, share this one instance.
                _inputController = gameObject.AddComponent<CharacterInputController>();
            }

            return _inputController;
        }
    }

    private string currentDoorName = string.Empty;
    private bool allowTrapDamage;
    private Coroutine trapTimer;

    protected void Awake()
    {
        transform.SetParent(GameManager.instance.transform);
        
        inputController.DodgeAction += movement.Dodge;
        health.Initialize();
        inputController.OnUseAction += () =>
        {
            // Use does nothing unless the hint is showing, which a Door trigger turns on.
            if (hintImage.gameObject.activeInHierarchy)
            {
                GameManager.instance.SendDoorTriggerName(currentDoorName);
                ToggleHintGameObject(false);
            }
        };
        allowTrapDamage = true;
    }
    private void ToggleHintGameObject(bool enabled)
    {
        hintImage.gameObject.SetActive(enabled);
    }
    public void Spawn(Vector3 position)
    {
        transform.position = position;
        spawnAnim.Play(0);
    }
    protected void Update()
    {
        movement.Move(inputController.MovementInput, animator);
    }


    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.transform.CompareTag("Door"))
        {
            currentDoorName = other.transform.name;
            ToggleHintGameObject(true);
        }

        // The first hit is immediate, then StartTimer deals 1 per second until exit stops it and
        // sets allowTrapDamage again.
        if (other.transform.CompareTag("Trap") && allowTrapDamage)
        {
            allowTrapDamage = false;
            health.TakeDamage(1);
            trapTimer = StartCoroutine(StartTimer());
        }
    }
    private IEnumerator StartTimer()
    {
        while(!allowTrapDamage)
        {
            yield return new WaitForSeconds(1);

            health.TakeDamage(1);
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.transform.CompareTag("Door"))
        {
            currentDoorName = string.Empty;
            ToggleHintGameObject(false);
            GameManager.instance.ResetDoorTrigger();
        }

        // allowTrapDamage also stands for one running timer: a second trap entered while it is
        // false starts no new one, and leaving either trap stops the timer.
        if (collision.transform.CompareTag("Trap") && !allowTrapDamage)
        {
            allowTrapDamage = true;
            StopCoroutine(trapTimer);
        }
    }
}
