/// <summary>
/// The bonus a character type gets from a chain of attacks.
/// </summary>
public interface ITypeChain
{
    float GetTypeChainValue(int chainCount);
}
