/// <summary>
/// Kind of a block; nothing reads a value yet.
/// </summary>
public enum TypeOfBlock {
}
