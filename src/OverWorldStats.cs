/*
 * Asset, created from the OverWorld menu, that stores the over-world match name and match size as
 * read-only values.
 */
using UnityEngine;
using UnityEngine.Networking;

[ CreateAssetMenu( menuName = "OverWorld/OverWorld Stats" )]
public class OverWorldStats : ScriptableObject
{
	[SerializeField] private string overWorldMatchName = "OverWorld";
	[SerializeField] private uint overWorldMacthSize = 50;

	public string MatchName
	{
		get { return overWorldMatchName; }
	}

	public uint MatchSize
	{
		get { return overWorldMacthSize; }
	}
}
