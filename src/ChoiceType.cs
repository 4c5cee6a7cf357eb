/// <summary>
/// How the footstep system picks the ground texture under the player from the terrain's splat
/// weights: the strongest one, or a random pick weighted by the weights.
/// </summary>
public enum ChoiceType
{
	max,
	weightedAverage
}
