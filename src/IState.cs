/// <summary>
/// One state of an enemy; EnemyBase enters, exits and updates the current one.
/// </summary>
public interface IState
{
    void OnEnter();
    void OnExit();
    void OnUpdate();
    void OnFixedUpdate();
}
