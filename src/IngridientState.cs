/// <summary>
/// Stages of an ingredient's cooking, in declared order from still cooking to burned.
/// </summary>
public enum IngridientState
{
	Cooking,
	Finished,
	Burn,
	Burned
}
