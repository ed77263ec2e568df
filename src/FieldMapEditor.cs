/*
 * Drives the map editor. UI callbacks set brush options such as terrain type, elevation, water,
 * resources, props, rivers, roads, walls, field content, markers and mock units. While the left
 * mouse button is held over the map, Update paints those options onto every field within brushSize
 * of the cursor field. Two consecutive frames on neighboring fields count as a drag, and rivers
 * and roads are only drawn during a drag. Content such as spawn points covers a radius and is
 * placed only when every field in that radius accepts it. Mock units raise field visibility around
 * themselves. After each stroke, all labels and highlights are rebuilt from the display toggles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FoW;
using UnityEngine.EventSystems;
using System;


public class FieldMapEditor : MonoBehaviour
{
	/// <summary>
	/// O valor do indice para o iniciio de texturas que nao pode ser setado pelo editor
	/// </summary>
	static int predefinedTextures = 4;

	/// <summary>
	/// O valor do indice final de texturas que pode ser setadas 
	/// </summary>
	static int settableTextures = 1;

	/// <summary>
	/// Together with SettableTextures, this defines the range of texture indices that
	/// SetTerrainTypeIndex jumps over.
	/// </summary>
	public static int PredefinedTextures {get{return predefinedTextures;}}
	public static int SettableTextures{get{return settableTextures;}}
	[SerializeField]
	FieldGroup fieldGroup;

	[SerializeField]
	string spawnLabelText= "SPAWN";

	[SerializeField]
	string occupiedLabeltext= "OCCUPIED";

	[SerializeField]
	string spawnOccupiedLabelText= "OCCUPIED BY SPAWN";

	[SerializeField]
	Material terrainMaterial;

	[SerializeField]
	EditorMockUnit editorMockUnit;

	[SerializeField]
	private Color spawnOccupiedFieldColor = new Color(0.5f,0,0.75f);

	[SerializeField]
	private Color spawnFieldColor = Color.blue;

	[SerializeField]
	private Color occupiedFieldColor = Color.red;

	[SerializeField]
	private Color customMarkerFieldColor = Color.cyan;

	[SerializeField]
	private Dropdown propDropDown;

	[SerializeField]
	private Dropdown biomeDropDown;

	[SerializeField]
	private Dropdown terrainTypeDropdown;

	FieldUnit armyToCreate;

	/// <summary>
	/// Shader keyword toggled on terrainMaterial by ShowGrid; Awake disables it so the grid starts
	/// hidden.
	/// </summary>
	const string gridKeyword = "GRID_ON";
	int activeElevation;

	int activeWaterLevel;

	/// <summary>
	/// Range given to each newly placed mock unit; units already placed keep the range they were
	/// created with.
	/// </summary>
	int activeMockUnitRange = 4;

	/// <summary>
	/// Ignore leaves the attribute alone, while Yes and No set it. SetRiverMode and SetWalledMode
	/// cast an incoming int, so 0, 1 and 2 map to these in order.
	/// </summary>
	enum OptionalToggle
	{
		Ignore, Yes, No
	}

	OptionalToggle riverMode;
	OptionalToggle walledMode;

	int activePropLevel;
	int activeScrapIndex;
	int activeFuelIndex;

	/// <summary>
	/// Each of these flags is set by its UI setter and read by EditField for every field the brush
	/// touches.
	/// </summary>
	bool applyFieldContent;
	bool applyPropLevel;
	bool applyScrapIndex;
	bool applyFuelIndex;
	bool placeRoad;
	bool removeRoad;
	bool applyVariationTerrain;
	bool applySlowTerrain;
	bool applyElevation;
	bool applyWaterLevel;
	bool placeUnit;
	bool removeUnit;
	bool showFieldId;
	bool showFieldCost;
	bool useCustomMarker;
	bool showFieldLabels = true;
	
	/// <summary>
	/// Number of rings around the cursor field that the brush covers; 0 edits only the cursor
	/// field.
	/// </summary>
	int brushSize;
	float propRotation;

	/// <summary>
	/// Set when this frame's field is a neighbor of previousField; dragDirection then holds the
	/// direction from previousField to the current field.
	/// </summary>
	bool isDrag;

	FieldDirection dragDirection;

	/// <summary>
	/// Field handled on the previous frame of a held click. It is reset to null when the button is
	/// up, the pointer is over UI, or no field is hit, which ends any drag.
	/// </summary>
	Field previousField;
	int activeTerrainTypeIndex;
	FieldContent activeFieldContent;

	/// <summary>
	/// Keyed by field Index, so each field holds at most one mock unit.
	/// </summary>
	Dictionary<int, EditorMockUnit> activeUnits = new Dictionary<int, EditorMockUnit> ();
	/// <summary>
	/// Indices of fields highlighted in customMarkerFieldColor; EditField checks Contains before
	/// adding, so no index appears twice.
	/// </summary>
	List<int> customMarkerFieldIndices = new  List<int>();

	public List<int> CustomMarkerFieldIndices { get{return customMarkerFieldIndices;} set{customMarkerFieldIndices=value;}}

	/// <summary>
	/// Dropdowns are filled before their listeners are attached; the listeners read the dropdown's
	/// current value rather than the event argument.
	/// </summary>
	private void Awake()
	{
		terrainMaterial.DisableKeyword(gridKeyword);
		InitPropDropdown();
		InitBiomeDropdown();
		biomeDropDown.onValueChanged.AddListener( (int index) => { ChangeBiome(biomeDropDown.value);});
		ChangeBiome(0);
		terrainTypeDropdown.onValueChanged.AddListener((int index) => { SetTerrainTypeIndex(terrainTypeDropdown.value);});
	}

	private void Start () 
	{
		
	}

	void Update ()
	{
		// Clicks and key presses over UI elements are ignored, so painting never happens through
		// panels.
		if (!EventSystem.current.IsPointerOverGameObject()) 
		{
			// Holding the left button paints every frame; U places a spawn point under the cursor
			// and Shift+U removes it.
			if (Input.GetMouseButton(0))
			{
				HandleInput();
				return;
			} 
			else if (Input.GetKeyDown(KeyCode.U))
			{
				if(Input.GetKey(KeyCode.LeftShift))
				{
					RemoveSpawnPoint();
				}
				else
				{
					CreateSpawnPoint();
				}
				return;
			}
		}
			// Reached when nothing was painted this frame, so the next stroke cannot be taken as a
			// drag from a stale field.
			previousField = null;
	}

	void InitPropDropdown()
	{
		propDropDown.ClearOptions();
		List<string> optionStringList = new List<string>();
		// Option 0 is "Empty", so prop i appears at option i+1.
		FieldProp[] fieldProps = fieldGroup.FieldPropContainer.Props;
		optionStringList.Add("Empty");
		for (int i =0; i < fieldProps.Length;i++)
		{
			optionStringList.Add(fieldProps[i].name);
		}
		propDropDown.AddOptions(optionStringList);
	}


	void InitBiomeDropdown()
	{
		biomeDropDown.ClearOptions();
		List<string> optionStringList = new List<string>();
		// Option i shows the name of (Biome)i, so the selected option index is the integer passed
		// to ChangeBiome.
		for (int i =0; i < Enum.GetValues(typeof(Biome)).Length;i++)
		{
			optionStringList.Add(((Biome)i).ToString());
		}
		biomeDropDown.AddOptions(optionStringList);
	}

	void InitTerrainTypeDropdown(string path){}

	/// <summary>
	/// Switches both this component and its GameObject, then rebuilds all labels.
	/// </summary>
	public void SetEditMode (bool toggle) 
	{
		enabled = toggle;
		gameObject.SetActive(toggle);
		
		RefreshEditorFieldLabels();
	}

	public void SetShowLabels(bool showLabel)
	{
		showFieldLabels = showLabel;
		RefreshEditorFieldLabels();
	}

	/// <summary>
	/// Inverted: a checked "not apply" toggle turns content painting off.
	/// </summary>
	public void SetNotApplyFieldContent (bool toggle) 
	{
		applyFieldContent = !toggle;
	}

	/// <summary>
	/// Turning the toggle off leaves activeFieldContent as it was; only the apply flag drops.
	/// </summary>
	public void SetApplySpawnPoint (bool toggle) 
	{
		if(toggle)
		{
			activeFieldContent = FieldContent.SpawnPoint;
		}
		applyFieldContent = toggle;
	}

	public void SetApplyOccupied (bool toggle) 
	{
		if(toggle)
		{
			activeFieldContent = FieldContent.Occupied;
		}
		applyFieldContent = toggle;
	}

	public void SetApplyClear (bool toggle) 
	{
		if(toggle)
		{
			activeFieldContent = FieldContent.Empty;
		}
		applyFieldContent = toggle;
	}

	public void SetApplyVariationTerrain(bool toggle)
	{
		applyVariationTerrain = toggle;
	}

	public void SetApplySlowTerrain(bool toggle)
	{
		applySlowTerrain = toggle;
	}

	public void SetApplyElevation(bool toggle)
	{
		applyElevation = toggle;
	}

	public void SetApplyWaterLevel(bool toggle)
	{
		applyWaterLevel = toggle;
	}

	/// <summary>
	/// Slider values are truncated by the int cast, so 2.7 becomes 2; the other float setters do
	/// the same.
	/// </summary>
	public void SetWaterLevel (float level) 
	{
		activeWaterLevel = (int)level;
	}

	public void SetMockUnitRange(float range)
	{
		activeMockUnitRange = (int)range;
	}

	public void SetApplyPropLevel (bool toggle) 
	{
		applyPropLevel = toggle;
	}

	public void SetPropLevel (int level) 
	{
		activePropLevel = level;
	}

	public void SetApplyScrapIndex (bool toggle) 
	{
		applyScrapIndex = toggle;
	}

	public void SetApplyFuelIndex (bool toggle) 
	{
		applyFuelIndex = toggle;
	}

	public void SetPlaceRoad (bool toggle) 
	{
		placeRoad = toggle;
	}

	public void SetRemoveRoad (bool toggle) 
	{
		removeRoad = toggle;
	}
	public void SetScrapIndex (float index) 
	{
		activeScrapIndex = (int)index;
	}
	public void SetFuelIndex (float index) 
	{
		activeFuelIndex = (int)index;
	}

	public void SetBrushSize (float size) 
	{
		brushSize = (int)size;
	}

	public void SetPropRotation(float rotation)
	{
		propRotation = rotation;
	}

	public void SetRiverMode (int mode) 
	{
		riverMode = (OptionalToggle)mode;
	}

	public void SetWalledMode (int mode) 
	{
		walledMode = (OptionalToggle)mode;
	}

	/// <summary>
	/// Dropdown indices below SettableTextures pass through unchanged, and higher ones jump past
	/// the predefined range. With the values 1 and 4: index 0 stays 0, index 1 becomes 4 and index
	/// 2 becomes 5, so texture indices 1 to 3 are never chosen here.
	/// </summary>
	public void SetTerrainTypeIndex(int index)
	{
		activeTerrainTypeIndex = index;

		if(activeTerrainTypeIndex >= SettableTextures) //MUDA O INDICE CASO SEJA UMA TEXTURA NAO SETAVEL, PULANDO AS QUE NAO PODEM SER SETADAS
		{
			activeTerrainTypeIndex += (PredefinedTextures-SettableTextures);
		}
	}

	public void SetElevation (float elevation) 
	{
		activeElevation = (int)elevation;
	}

	public void SetPlaceUnit(bool placeUnit)
	{
		this.placeUnit = placeUnit;
	}

	public void SetRemoveUnit(bool removeUnit)
	{
		this.removeUnit = removeUnit;
	}

	public void SetShowFieldId (bool showId) 
	{
		showFieldId = showId;
		RefreshEditorFieldLabels();
	}

	public void SetShowFieldCost(bool showCost)
	{
		showFieldCost = showCost;
		RefreshEditorFieldLabels();
	}

	public void ShowGrid (bool visible) 
	{
		if (visible) 
		{
			terrainMaterial.EnableKeyword(gridKeyword);
		}
		else 
		{
			terrainMaterial.DisableKeyword(gridKeyword);
		}
	}

	/// <summary>
	/// Turning marker mode on switches content painting off, so a stroke does not apply both.
	/// </summary>
	public void SetUseCustomMarker (bool useCustomMarker) 
	{
		this.useCustomMarker = useCustomMarker;
		if(useCustomMarker)
		{
			applyFieldContent=false; 
		}
	}
	void HandleInput () 
	{
		Field selectedField = GetFieldUnderCursor();
		if (selectedField)  
		{
			// A drag is only counted when this frame's field differs from last frame's and is one
			// of its neighbors; staying on one field or jumping further clears isDrag.
			if (previousField && previousField != selectedField) 
			{
				ValidateDrag(selectedField);
			}
			else 
			{
				isDrag = false;
			}
			
			EditFields(selectedField);
			previousField = selectedField;
		}
		else 
		{
			previousField = null;
		}
	}

	void CreateSpawnPoint()
	{
		Field spawn = GetFieldUnderCursor();
		if(spawn) 
		{
			CreateSpawnPoint(spawn);
		}
	}

	/// <summary>
	/// Sets the content directly and refreshes only this field's label. Unlike the brush path, it
	/// skips the radius check and does not mark occupied neighbors.
	/// </summary>
	void CreateSpawnPoint(Field field)
	{
		field.FieldContent=FieldContent.SpawnPoint;
		SetEditorFieldLabel(field);
	}

	/// <summary>
	/// Clears the spawn flag and wipes the label and highlight entirely; id and cost text return at
	/// the next full label refresh.
	/// </summary>
	void RemoveSpawnPoint()
	{
		Field spawn = GetFieldUnderCursor();
		if(spawn) 
		{
			spawn.IsSpawnField = false;
			EmptyFieldLabel(spawn);
		}
	}

	Field GetFieldUnderCursor () 
	{
		// Casts a ray from the main camera through the mouse; callers test the result as a bool
		// before using it.
		return fieldGroup.GetField(Camera.main.ScreenPointToRay(Input.mousePosition));
	}

	void ValidateDrag (Field currentField) 
	{
		// The loop variable is the field itself, so on a match dragDirection keeps the direction
		// from previousField to currentField for EditField.
		for (dragDirection = FieldDirection.NE; dragDirection <= FieldDirection.NW; dragDirection++)
		{
			if (previousField.GetNeighbor(dragDirection) == currentField) 
			{
				isDrag = true;
				return;
			}
		}
		isDrag = false;
	}

	/// <summary>
	/// Walks the brush as two sets of rows along Z. The lower set runs from row centerZ-brushSize
	/// up to centerZ; each row starts one column further left than the last and ends at
	/// centerX+brushSize. For brushSize 1 around (5,5), that gives x 5..6 on row 4 and x 4..6 on
	/// row 5. The upper set runs from row centerZ+brushSize down to centerZ+1; it starts at
	/// centerX-brushSize and ends one column further right on each row. Coordinates off the map
	/// return null and are skipped. Only the center is flagged, which limits unit placement to that
	/// field.
	/// </summary>
	void EditFields (Field center) 
	{
		int centerX = center.Coordinates.X;
		int centerZ = center.Coordinates.Z;

		int r = 0;
		for (int z = centerZ - brushSize; z <= centerZ; z++) 
		{
			for (int x = centerX - r; x <= centerX + brushSize; x++) 
			{
				Field field = fieldGroup.GetField(new FieldCoordinates(x, z));
				if (field != null) 
				{
					EditField(field,x == centerX && z == centerZ);
				}
			}
			r += 1;
		}
		r = 0;
		for (int z = centerZ + brushSize; z > centerZ; z--) 
		{
			for (int x = centerX - brushSize; x <= centerX + r; x++) {
				Field field = fieldGroup.GetField(new FieldCoordinates(x, z));
				if (field != null) {
					EditField(field);
				}
			}
			r += 1;
		}

		// Labels are rebuilt for the whole map because content radii and road-removal weight
		// updates can reach beyond the brushed fields.
		RefreshEditorFieldLabels();

	}


	/// <summary>
	/// Applies each enabled option to one field in a fixed order. needUpdate is set only by terrain
	/// type changes and leads to RefreshSelfOnly at the end.
	/// </summary>
	void EditField (Field field,bool isCenter=false) 
	{
		
		bool needUpdate=false;
		if (field) 
		{
			if(applyVariationTerrain)
			{
				field.TerrainTypeIndex = activeTerrainTypeIndex;
				// Weight depends on the texture, so it is recomputed right after the index
				// changes.
				UpdateFieldWeight(field);
				needUpdate=true;
			}

			if(applySlowTerrain)
			{
				field.TerrainTypeIndex = DependenciesContainerEditor.Instance.WorldData.SlowSpeedTextureIndex;
				UpdateFieldWeight(field);
				needUpdate=true;
			}


			if(applyElevation) 
			{
				field.Elevation = activeElevation;
				// A mock unit on this field is moved to the field's new position. Then every
				// unit's visibility is cleared and applied again, rather than adjusted for this
				// field alone.
				if(activeUnits.ContainsKey(field.Index))
				{
					activeUnits[field.Index].transform.position = field.transform.position;
				}
				if(activeUnits.Count>0)
				{
					ResetVisibility();
					UpdateMockUnitVisibility();
					
				}
			}

			if(applyWaterLevel)
			{
				field.WaterLevel = activeWaterLevel;
			}

			// Scrap is applied only on the frame the button goes down, so dragging does not
			// repaint it. The return skips every later option and the final refresh for this
			// field.
			if (applyScrapIndex==true && Input.GetMouseButtonDown(0)) 
			{
				field.SetResource(ResourceType.Scrap,activeScrapIndex,true,false);
				return;
			}
			// Unlike scrap, fuel is applied on every frame the button is held.
			if (applyFuelIndex==true) 
			{
				field.SetResource(ResourceType.Fuel,activeFuelIndex,true,false);
			}

			if(applyPropLevel) 
			{
				field.TerrainPropLevel = activePropLevel;
				field.PropRotation = propRotation; 
			}
			// No removes rivers here; Yes only draws rivers during a drag, further down.
			if(riverMode==OptionalToggle.No) 
			{
				field.RemoveRiver();
			}

			if (removeRoad)
			{
				
				field.RemoveRoads();

				UpdateFieldWeight(field);

				// Each existing neighbor has its weight recomputed as well as this field.
				foreach(FieldDirection direction in System.Enum.GetValues(typeof(FieldDirection)))
				{
					Field neighboor = field.GetNeighbor(direction);
					if(neighboor!=null)
					{
						UpdateFieldWeight(neighboor);
					}
				}
			}
			if (walledMode!=OptionalToggle.Ignore) 
			{
				field.Walled = walledMode==OptionalToggle.Yes;
			}
			if(applyFieldContent)
			{
				DoApplyContent(field);
				
				// Clearing content to Empty also drops the field's custom marker.
				if(activeFieldContent == FieldContent.Empty && customMarkerFieldIndices.Contains(field.Index))
				{
					customMarkerFieldIndices.Remove(field.Index);
				}
			}
			if(useCustomMarker && !customMarkerFieldIndices.Contains(field.Index))
			{
				customMarkerFieldIndices.Add(field.Index);
			}
			// Units are placed only at the brush center and only if the field has none. Visibility
			// is raised over the unit's range and refreshed one ring further out.
			if(isCenter &&  placeUnit)
			{

				if(!activeUnits.ContainsKey(field.Index))
				{
					EditorMockUnit newMockUnit = Instantiate(editorMockUnit);
					newMockUnit.Range = activeMockUnitRange;
					newMockUnit.transform.position = field.transform.position;

					fieldGroup.IncreaseVisibility(field, newMockUnit.Range,true);
					fieldGroup.RefreshVisibility(field,newMockUnit.Range+1);

					activeUnits[field.Index]=newMockUnit;
				}
			}
			// Removal applies to every brushed field. It reverses the same range used at placement
			// before destroying the unit.
			if(removeUnit)
			{

				if(activeUnits.ContainsKey(field.Index))
				{
					fieldGroup.DecreaseVisibility(field,activeUnits[field.Index].Range,true);
					fieldGroup.RefreshVisibility(field,activeUnits[field.Index].Range+1);

					Destroy(activeUnits[field.Index].gameObject);
					activeUnits.Remove(field.Index);
				}
			}
			// otherField is the field the drag came from. The river and road are added on it,
			// pointing toward this field, and both ends get new weights.
			if (isDrag) 
			{
				Field otherField = field.GetNeighbor(dragDirection.Opposite());
				if (otherField) 
				{
					if (riverMode== OptionalToggle.Yes) 
					{
						otherField.SetOutgoingRiver(dragDirection);
					}

					if(placeRoad)
					{
						otherField.AddRoad(dragDirection);
						UpdateFieldWeight(field);
						UpdateFieldWeight(otherField);
					}
				}
			}
		}
		if(needUpdate)
		{
			field.RefreshSelfOnly();
		}
	}

	/// <summary>
	/// Roads take priority over texture, so a field with roads gets the fast cost. Otherwise, the
	/// slow texture gets the slow cost and any other texture gets the normal cost.
	/// </summary>
	void UpdateFieldWeight(Field field)
	{
		if(field.HasRoads)
		{
			field.TerrainWeight = DependenciesContainerEditor.Instance.WorldData.FastSpeedFieldCost;
			return;
		}

		if(field.TerrainTypeIndex == DependenciesContainerEditor.Instance.WorldData.SlowSpeedTextureIndex)
		{
			field.TerrainWeight = DependenciesContainerEditor.Instance.WorldData.SlowSpeedFieldCost;
		}
		else
		{
			field.TerrainWeight = DependenciesContainerEditor.Instance.WorldData.NormalSpeedFieldCost;
		}

	}

	public void ChangeBiome(int idx)
	{
		
	}

	/// <summary>
	/// Content spans a radius given by its type. It is placed only if the center and every field in
	/// that radius pass the content's assignable predicate, so one blocked field cancels the whole
	/// placement.
	/// </summary>
	void DoApplyContent(Field selectedField)
	{
		int radius=activeFieldContent.GetFieldRadius();
		List<Field> adjacentFields = fieldGroup.GetFields(selectedField, radius);
		if(IsContentAssignable(selectedField,adjacentFields,activeFieldContent))
		{
			DoApplyContent(selectedField, adjacentFields,activeFieldContent);
		}
	}

	bool IsContentAssignable(Field selectedField, List<Field> adjacentFields, FieldContent fieldContent)
	{
		System.Predicate<Field> assignValidator = fieldContent.AssignablePredicate();
		if(!assignValidator(selectedField))
		{
			return false;
		}
		foreach(Field field in adjacentFields)
		{
			if(!assignValidator(field))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Empty is cleared through ClearContent. Any other content goes to the center field, and every
	/// other listed field gets the content's occupied variant.
	/// </summary>
	void DoApplyContent(Field centerField, List<Field> fields, FieldContent newContent)
	{
		if(newContent == FieldContent.Empty)
		{
			ClearContent(centerField);

		}
		else
		{
			foreach(Field field in fields)
			{
				field.FieldContent = field==centerField ? newContent : newContent.GetOccupiedVariant();
			}
		}
	}

	/// <summary>
	/// The radius comes from the field's current content, not from Empty. Content with an occupied
	/// variant is cleared together with every field in its radius; other content clears only this
	/// field.
	/// </summary>
	void ClearContent(Field selectedField){
		if(selectedField.FieldContent.HasOccupiedVariant())
		{
			int radius = selectedField.FieldContent.GetFieldRadius();
			List<Field> adjacentFields = fieldGroup.GetFields(selectedField, radius);
			foreach(Field field in adjacentFields)
			{
				field.FieldContent = FieldContent.Empty;
			}
		}
		else
		{
			selectedField.FieldContent = FieldContent.Empty;	
		}

	}

	
	/// <summary>
	/// Visibility only changes one step at a time, so each counter is stepped until it reaches zero
	/// from either side.
	/// </summary>
	public void ResetVisibility () 
	{
		foreach (Field field in fieldGroup.Fields) 
		{
			while (field.Visibility > 0) 
			{
				field.DecreaseVisibility();
			}
			while (field.Visibility < 0) 
			{
				field.IncreaseVisibility();
			}
		}
	}

	/// <summary>
	/// Passing false subtracts each unit's range instead; both directions refresh one ring past the
	/// range.
	/// </summary>
	public void UpdateMockUnitVisibility(bool increase=true)
	{
		foreach(KeyValuePair<int, EditorMockUnit> mockUnit in activeUnits)
		{
			if(increase)
			{
				fieldGroup.IncreaseVisibility(fieldGroup.GetField(mockUnit.Key),mockUnit.Value.Range,true);
				fieldGroup.RefreshVisibility(fieldGroup.GetField(mockUnit.Key),mockUnit.Value.Range+1);
			}
			else
			{
				fieldGroup.DecreaseVisibility(fieldGroup.GetField(mockUnit.Key),mockUnit.Value.Range,true);
				fieldGroup.RefreshVisibility(fieldGroup.GetField(mockUnit.Key),mockUnit.Value.Range+1);
			}
		}
	}
	/// <summary>
	/// Units are destroyed first, then visibility counters and shader data are reset, so no unit's
	/// vision remains on the map.
	/// </summary>
	public void ClearMockUnits()
	{
		foreach(KeyValuePair<int, EditorMockUnit> mockUnit in activeUnits)
		{
			Destroy(mockUnit.Value.gameObject);
		}
		activeUnits.Clear();
		ResetVisibility();
		fieldGroup.ResetShaderData();
	}
	/// <summary>
	/// Indices are looked up with no null check, so the list must only hold indices valid for the
	/// current map; NewMapMenu clears it before building a new map.
	/// </summary>
	public void UpdateCustomMarkers()
	{
		foreach(int index in customMarkerFieldIndices)
		{
			Field field = fieldGroup.GetField(index);
			field.EnableHighlight(customMarkerFieldColor);
		}
	}
	public void RefreshEditorFieldLabels()
	{
		foreach(Field field in fieldGroup.Fields)
		{
			SetEditorFieldLabel(field);
		}
	}

	/// <summary>
	/// Builds the label from the enabled parts in order: coordinates, then cost, then content name.
	/// The highlight follows the content, and a custom marker is applied last so its color wins.
	/// With labels hidden, id and cost still show but the highlight is removed. For example, id and
	/// cost on with a spawn point at (3, 2) and weight 1 gives three lines, "(3, 2)", "Cost: 1" and
	/// "SPAWN", highlighted blue.
	/// </summary>
	void SetEditorFieldLabel (Field field) 
	{
		string label = string.Empty;
		if(showFieldId)
		{
			label += string.Format("({0}, {1})\n", field.X, field.Z);
		}
		if(showFieldCost)
		{
			label += string.Format("Cost: {0}\n", field.TerrainWeight);
		}

		if(showFieldLabels)
		{
			switch (field.FieldContent) 
			{
				case FieldContent.SpawnPoint:
					label+= spawnLabelText;
					field.EnableHighlight(spawnFieldColor);
					break;
				case FieldContent.Occupied:
					label+=occupiedLabeltext;
					field.EnableHighlight(occupiedFieldColor);
					break;
				case FieldContent.Empty:
					field.DisableHighlight();
					break;
				case FieldContent.SpawnPointOccupied:
					label+= spawnOccupiedLabelText;
					field.EnableHighlight(spawnOccupiedFieldColor);
					break;
				
			}
			if(customMarkerFieldIndices.Contains(field.Index))
			{
				field.EnableHighlight(customMarkerFieldColor);
			}
		}
		else
		{
			field.DisableHighlight();
		}
		field.SetLabel(label);
	}

	void EmptyFieldLabel(Field field)
	{
		field.SetLabel(null);
		field.DisableHighlight();
	}
}
