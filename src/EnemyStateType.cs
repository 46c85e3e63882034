/// <summary>
/// The states that EnemyBase keeps, one IState each.
/// </summary>
public enum EnemyStateType
{
    Attack,
    Chase,
    Dead,
    Hurt
}
