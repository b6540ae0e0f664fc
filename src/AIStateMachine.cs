using UnityEngine;
using System.Collections.Generic;

public class AIStateMachine: MonoBehaviour {

    public AIBehaviour currentState;
    public AIState currentStateComponent {get; private set;}
    public AIFlyer ai;
    public Airfoil airfoil;
    public Fighter fighter;
    /// <summary>
    /// The map is static, so every state machine shares the same state instances. Per-plane data
    /// should live on the machine, not on the state.
    /// </summary>
    private static Dictionary<AIBehaviour, AIState> behaviourMap;

    void Awake() {
        ai = GetComponent<AIFlyer>();
        airfoil = GetComponent<Airfoil>();
        fighter = GetComponent<Fighter>();
    }
    
    static AIStateMachine() {
        behaviourMap = new Dictionary<AIBehaviour, AIState>()
            {
                {AIBehaviour.None, new AIState()}
                , {AIBehaviour.AirCombat, new AIAirCombatState()}
            };
    }

    /// <summary>
    /// An AIBehaviour missing from the map throws KeyNotFoundException here. Exit runs before
    /// enter, and stateMachine is reassigned on each entry because instances are shared.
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
