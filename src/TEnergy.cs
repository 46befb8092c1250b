using Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// The energy counter of the top panel; unlimited energy shows its own sign instead.
/// </summary>
public class TEnergy : MonoBehaviour
{
	[SerializeField]
	private Text _energyCountText;

	[SerializeField]
	private GameObject _unlimitedEnergy;

	[Inject]
	readonly IMUser _user;

	public void update()
	{
		_energyCountText.text = _user.energy + "/" + _user.maxEnergy;
	}

	public void updateUnlimitedEnergy()
	{
		bool unlimited = _user.unlimitedEnergyTime > 0;
		_unlimitedEnergy.SetActive(unlimited);
		_energyCountText.gameObject.SetActive(!unlimited);
	}
}
