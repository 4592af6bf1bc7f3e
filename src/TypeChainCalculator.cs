/// <summary>
/// Gives a character its type's chain bonus: each attack after the first in a chain adds a share
/// (power, critical and break 10%, heal 5%), up to 100%.
/// </summary>
public class TypeChainCalculator : ITypeChain
{
    private readonly float ratePerChain;

    public TypeChainCalculator(Base_Character character)
    {
        ratePerChain = character.characterType == Base_Character.CharacterType.Heal ? 0.05f : 0.1f;
    }

    public ITypeChain GetCalculators()
    {
        return this;
    }

    public float GetTypeChainValue(int chainCount)
    {
        return System.Math.Min(System.Math.Max(chainCount - 1, 0) * ratePerChain, 1f);
    }
}
