/*
 * Serializable Min and Max floats plus a CommanderBoost value, editable in the Inspector.
 */
using System;

[Serializable]
public class Range
{
	public float CommanderBoost;
	public float Max;
	public float Min;
	
}
