/// <summary>
/// How an AI car moves: pursuing or wandering.
/// </summary>
public enum AICarMoveType
{
    AICarMoveTypeFollow,    //追击
    AICarMoveTypeWander     //游走
}
