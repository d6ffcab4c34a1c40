/*
 * Sits on each buildable prefab and holds its recipe, placement offset and icons, and it marks
 * whether a preview may be placed. Until SaveObjectHelper.wasBuilt is set, overlapping any
 * collider that is not a snap point switches the material and sets _notAbleToBuild, which
 * BuildController.setIsBuilt checks. setIsBuild then marks the object built and cuts grass around
 * it.
 */
using UnityEngine;

public class Building : MonoBehaviour
{
	public string objectName;

	public string _itemDesc;

	/// <summary>
	/// This array runs in parallel with _resourcesForBuildingAmount: the resource at an index needs
	/// the amount at the same index.
	/// </summary>
	public GameObject[] _resourcesForBuildingType;

	public int[] _resourcesForBuildingAmount;

	public Vector3 buildOffset;

	public int _cutGrassRadius;

	public Sprite _buildableObjectIcon;

	public bool _shouldCheckCollision = true;

	private BuildController _buildController;

	public bool _notAbleToBuild;

	public bool _canBuildInside;

	public GameObject _produceIcon;

	public GameObject _minimapIcon;

	/// <summary>
	/// Objects that are already built cut grass when they start. Icons get the reverse yaw so they
	/// keep a fixed facing whatever the building's rotation.
	/// </summary>
	private void Start()
	{
		_buildController = GameObject.Find("_BuildController").GetComponent<BuildController>();
		if (GetComponent<SaveObjectHelper>().wasBuilt)
		{
			RemoveGrass.CutGrass(null, base.transform.position, _cutGrassRadius);
		}
		if (_produceIcon != null)
		{
			_produceIcon.transform.localEulerAngles = new Vector3(_produceIcon.transform.eulerAngles.x, -base.transform.eulerAngles.y, _produceIcon.transform.eulerAngles.z);
		}
		if (_minimapIcon != null)
		{
			_minimapIcon.transform.localEulerAngles = new Vector3(_minimapIcon.transform.eulerAngles.x, -base.transform.eulerAngles.y, _minimapIcon.transform.eulerAngles.z);
		}
	}

	public void setIsBuild()
	{
		GetComponent<SaveObjectHelper>().wasBuilt = true;
		GetComponent<SaveObjectHelper>().resetPositon();
		RemoveGrass.CutGrass(null, base.transform.position, _cutGrassRadius);
	}

	/// <summary>
	/// The check is skipped once the object is built, for snap points, and for objects without a
	/// Renderer.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		if (_shouldCheckCollision && !GetComponent<SaveObjectHelper>().wasBuilt && other.GetComponent<SnapCollider>() == null && GetComponent<Renderer>() != null)
		{
			GetComponent<Renderer>().material = _buildController._notAbleToBuildMaterial;
			_notAbleToBuild = true;
		}
	}

	private void OnTriggerStay(Collider other)
	{
		if (_shouldCheckCollision && !GetComponent<SaveObjectHelper>().wasBuilt && other.GetComponent<SnapCollider>() == null && GetComponent<Renderer>() != null)
		{
			GetComponent<Renderer>().material = _buildController._notAbleToBuildMaterial;
			_notAbleToBuild = true;
		}
	}

	/// <summary>
	/// Any exit clears the flag, even if another overlap remains. OnTriggerStay sets it again on a
	/// later physics step while that overlap lasts.
	/// </summary>
	private void OnTriggerExit(Collider other)
	{
		if (!GetComponent<SaveObjectHelper>().wasBuilt && GetComponent<Renderer>() != null)
		{
			GetComponent<Renderer>().material = _buildController._selectedMaterial;
			_notAbleToBuild = false;
		}
	}
}
