/*
 * Holds unit part ids, unit count, slot and unit type for creating an army.
 */
using UnityEngine;

public class CreateArmyRequest : MonoBehaviour
{
	public int[] unitPartIds;

	public int unitCount;
	public int slot;
	public UnitType unitType;
}
