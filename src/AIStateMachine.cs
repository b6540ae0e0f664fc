using UnityEngine;
using System.Collections.Generic;

public class AIStateMachine: MonoBehaviour {

    public AIBehaviour currentState;
    public AIState currentStateComponent {get; private set;}
    public AIFlyer ai;
    public Airfoil airfoil;
    public Fighter fighter;
    /// <summary>
    /// Each state machine has its own state instances, so a state steers only its own plane.
    /// </summary>
    private Dictionary<AIBehaviour, AIState> behaviourMap;

    void Awake() {
        ai = GetComponent<AIFlyer>();
        airfoil = GetComponent<Airfoil>();
        fighter = GetComponent<Fighter>();
    }
    
    AIStateMachine() {
        behaviourMap = new Dictionary<AIBehaviour, AIState>()
            {
                {AIBehaviour.None, new AIState()}
                , {AIBehaviour.AirCombat, new AIAirCombatState()}
            };
    }

    /// <summary>
    /// An AIBehaviour missing from the map throws KeyNotFoundException here. Exit runs before
    /// enter.
    /// </summary>
    void SetState(AIBehaviour newState) {
        AIBehaviour oldState = currentState;
        // cleanup for the old state first
        if (currentStateComponent != null) {
            currentStateComponent.OnExitState(newState);
        }

        // change the state
        AIState newStateComponent = behaviourMap[newState];
        currentState = newState;
        currentStateComponent = newStateComponent;
        currentStateComponent.stateMachine = this;
        currentStateComponent.OnEnterState(oldState);

    }

    void FixedUpdate() {
        if (currentStateComponent != null) {
            currentStateComponent.OnUpdate(Time.fixedDeltaTime);
        }
    }
}
