/*
 * Runs the character's Behaviour components as a repeating sequence, in ascending order key, while
 * its CharacterHealth reports Alive, and then destroys the game object. setBehaviours gathers the
 * components into the sorted map and gives duplicate keys new ones. Update rebuilds the map
 * whenever the component count changes, in edit mode as well. Start runs only in play mode: it
 * caches the sibling components, initializes health and starts the loop through resetSequence.
 * Each behaviour's executeAction decides whether its action coroutine runs and is waited on.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

[RequireComponent(typeof(CharacterHealth))]
[ExecuteInEditMode]
public class AI : MonoBehaviour
{
    /// <summary>
    /// Keyed by each Behaviour's order, so Values come out in ascending key order.
    /// </summary>
    public SortedDictionary<int, Behaviour> Behaviours = new SortedDictionary<int, Behaviour>();
    private Coroutine execution;
    [HideInInspector]
    public bool redrawList = false;
    [HideInInspector]
    public Vector2? wanderTarget = null;
    [HideInInspector]
    public List<GameObject> targets = new List<GameObject>();
    [HideInInspector]
    public new CharacterHealth CharacterHealth = null;
    [HideInInspector]
    public NavMeshAgent2D navigationAgent = null;
    [HideInInspector]
    public Animator animator = null;
    [HideInInspector]
    public SpriteRenderer spriteRenderer = null;

    void Awake()
    {
        this.wanderTarget = null;
    }

    void Update(){
        // Only the counts are compared, so replacing one Behaviour with another leaves the old map
        // in place.
        if(transform.GetComponents<Behaviour>().Length != Behaviours.Count){
            setBehaviours(true);
        }
    }

    public void setBehaviours(bool reset = false)
    {
        redrawList = false;
        redrawList = true;
        if(reset)
            Behaviours.Clear();
        var behaviourArray = transform.GetComponents<Behaviour>();
        foreach (var behaviour in behaviourArray)
        {
            if (!Behaviours.ContainsKey(behaviour.order))
            {
                Behaviours.Add(behaviour.order, behaviour);
            }
            else
            {
                // A clashing key is moved past the current highest key and written back to the
                // component. Example: with keys 0 and 1 taken, a second behaviour with order 0
                // becomes 2.
                behaviour.order = Behaviours.Last().Key + 1;
                Behaviours.Add(behaviour.order, behaviour);
            }
        }
    }

    void Start()
    {
        // In edit mode Start returns here, so no behaviour coroutine runs outside play.
        if (!Application.isPlaying) return;
        if (this.Behaviours.Count() == 0)
            setBehaviours(true);
        // Initialize is called on both branches, whether the field was set in advance or not.
        if (this.CharacterHealth == null)
        {
            this.CharacterHealth = GetComponent<CharacterHealth>();
            this.CharacterHealth.Initialize();
        }
        else
        {
            this.CharacterHealth.Initialize();
        }
        if(this.navigationAgent == null)
            this.navigationAgent = GetComponent<NavMeshAgent2D>();
        if(this.animator == null) {
            this.animator = GetComponent<Animator>();
        }
        if(this.spriteRenderer == null)
            this.spriteRenderer = GetComponent<SpriteRenderer>();
        resetSequence();
    }

    void resetSequence()
    {
        targets.Clear();
        // Stops any earlier loop so only one sequence runs at a time.
        if (execution != null) StopCoroutine(execution);
        execution = StartCoroutine(executeBehaviours());
    }

    IEnumerator executeBehaviours()
    {
        // Alive is checked only when a pass reaches the last key, so a behaviour that keeps
        // resetting keeps the pass running.
        while (CharacterHealth.Alive)
        {
            int i = 0;
            // i is a position in key order, so order keys may have gaps.
            while (i < Behaviours.Count)
            {
                // ElementAt walks the values from the start on each step.
                Behaviour behaviour = Behaviours.Values.ElementAt(i);
                if (behaviour.aiReference == null)
                    behaviour.aiReference = this;
                // Yielding the started coroutine suspends this loop until the action finishes.
                if (behaviour.executeAction())
                    yield return StartCoroutine(behaviour.action());
                // resetSequence sends evaluation back to the first key, without yielding unless it
                // is the first key itself. Otherwise a frame passes before the next key.
                if (behaviour.resetSequence)
                {
                    if (i == 0)
                        yield return null;
                    i = 0;
                }
                else
                {
                    i++;
                    yield return null;
                }
            }
            // With no behaviours a frame still passes before the next round.
            if (Behaviours.Count == 0)
                yield return null;
        }
        Destroy(gameObject);
    }
    
}
