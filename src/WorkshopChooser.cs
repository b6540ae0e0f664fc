/*
 * A Chooser for unlocking weapons and parts with the player's scrap. Selecting a choice shows its
 * stats and cost, Submit buys it if it isn't unlocked yet and the player can pay, and
 * UpdateUnlockVisuals moves the labels of unlocked items back and refreshes the scrap display.
 * UpdateWeaponChoices splits the available prefabs by slot among the primary, secondary and
 * aeromod choosers.
 */
using System.Linq;
using UnityEngine;

public class WorkshopChooser : Chooser
{
    public Chooser primaryWeaponChooser;
    public Chooser[] secondaryWeaponChoosers;
    public Chooser aeromodChooser;

    public TextMesh label_stats;
    public TextMesh label_cost;
    public TextMesh label_player_scrap;
    public AudioClip unlockSound;

    public void OnGUIFocus()
    {
        // Labels are refreshed before the base focus handling runs.
        UpdateUnlockVisuals();
        base.OnGUIFocus();
    }

    public override void Submit()
    {
        PlayerProgress playerData = Director.Instance.playerData;
        GameObject passedPrefab = choicePrefabs[currentIndex];

        // Unlocks are keyed by prefab name, so an owned item cannot be bought twice.
        if (Director.Instance.playerData.unlockedWeaponNames.Contains(passedPrefab.name))
            return;

        AircraftItem weaponStats = passedPrefab.GetComponent<AircraftItem>();

        if (weaponStats != null)
        {
            // Buy reports whether the cost could be paid; on failure nothing is unlocked and no
            // sound plays.
            if (playerData.Buy(weaponStats.cost))
            {
                playerData.unlockedWeaponNames.Add(passedPrefab.name);
                menuList.audio.PlayOneShot(unlockSound);
            }
        }
        else
        {
            Debug.LogError("Tried to buy workshop item that has no AircraftItem: " + passedPrefab.name);
        }
        UpdateUnlockVisuals();
    }

    public override void SelectChoice(int index)
    {
        base.SelectChoice(index);
        GameObject selected = choicePrefabs[index];

        Weapon weapon = selected.GetComponent<Weapon>();
        // For a weapon, the bullet prefab is checked for Bullet and GuidedMissile, while the cost
        // still comes from the weapon itself.
        if (weapon != null)
            selected = weapon.bulletPrefab;
        Bullet bullet = selected.GetComponent<Bullet>();
        GuidedMissile missile = selected.GetComponent<GuidedMissile>();
       
        AircraftItem weaponStats = null;
        if (weapon != null)
        {
            weaponStats = weapon.GetComponent<AircraftItem>();
        }
        else
        {
            weaponStats = selected.GetComponent<AircraftItem>();
        }

		if(weaponStats == null) {
			Debug.LogError(weapon.name + " is in the workshop, but has no AircraftItem component");
		}

        label_loadoutStats.text = weaponStats.GetStats();
        // Extra stats are shown only for a weapon whose bullet prefab has a Bullet component.
        if (weapon != null && bullet != null)
        {
            label_stats.text = weapon.GetStats();
        }
        else
        {
            label_stats.text = string.Empty;

        }

        label_cost.text = "cost: " + weaponStats.cost;
    }

    private void UpdateUnlockVisuals()
    {
        System.Collections.Generic.List<string> unlockedWeaponNames = Director.Instance.playerData.unlockedWeaponNames;
        for (int i = 0; i < choicePrefabs.Count; i++)
        {
            // Each choice's label is a child of pivot named by its index.
            Transform labelTransform = pivot.Find(i.ToString());
            GameObject choice = choicePrefabs[i];

            if (labelTransform != null && unlockedWeaponNames.Contains(choice.name))
            {
                // The z check makes the push back happen once: a label at z 0 moves to 5, and
                // later refreshes leave it there.
                if(labelTransform.localPosition.z < 4.0f)
                {
                    labelTransform.localPosition = new Vector3(labelTransform.localPosition.x, labelTransform.localPosition.y, labelTransform.localPosition.z + 5.0f);
                }
            }
        }

        label_player_scrap.text = "scrap: " + Director.Instance.playerData.cash;
    }

    void UpdateWeaponChoices(Chooser primaryChooser, Chooser[] secondaryWeaponChoosers, Chooser aeromodChooser)
    {
        System.Collections.Generic.List<GameObject> availableWeapons = Director.Instance.GetAvailableWeaponPrefabs();

        // Every available prefab needs an AircraftItem, since each filter reads its slot.
        System.Collections.Generic.List<GameObject> primaryChoices =  availableWeapons.Where(item => item.GetComponent<AircraftItem>().slot == AircraftSlot.PrimaryWeapon).ToList();
        System.Collections.Generic.List<GameObject> secondaryChoices = availableWeapons.Where(item => item.GetComponent<AircraftItem>().slot == AircraftSlot.SecondaryWeapon).ToList();
        System.Collections.Generic.List<GameObject> aeromodChoices = availableWeapons.Where(item => item.GetComponent<AircraftItem>().slot == AircraftSlot.AeroMod).ToList();

        primaryChooser.choicePrefabs = primaryChoices;
        primaryChooser.SetupVisuals();


        foreach (Chooser chooser in secondaryWeaponChoosers)
        {

            // All secondary choosers are given the same list.
            chooser.choicePrefabs = secondaryChoices;
            chooser.SetupVisuals();
        }

        aeromodChooser.choicePrefabs = aeromodChoices;
        aeromodChooser.SetupVisuals();
    }
}
