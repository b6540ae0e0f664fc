/// <summary>
/// Base state with no-op enter, exit and update hooks, bound to its AIStateMachine and behaviour.
/// </summary>
public class AIState
{
    public AIBehaviour behaviour;
    public AIStateMachine stateMachine;

    public virtual void OnEnterState(AIBehaviour oldState) { }
    public virtual void OnExitState(AIBehaviour newState) { }

    public virtual void OnUpdate(float deltaTime) { }
}
