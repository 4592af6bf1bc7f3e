/// <summary>
/// Declares seven parameterless calls for staging an evolution effect, including skipping its
/// animation.
/// </summary>
public interface IEvolutionEffect
{
	 void EvolutionButton();
	
	 void EvolutionResult();
	
	 void HideObject();
	
	 void SeekObject();
	
	 void CardReset();
	
	void EffectAnimationSkip();
	
	void SkipButtonActivate();
}
