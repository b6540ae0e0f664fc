/*
 * Runs a four-slot weapon selection wheel. SetPuppet binds it to a flight controller and fills
 * slots 1–4 from that controller's weapon groups, or hides a slot. Each frame, Update maps the
 * mouse or left-stick direction to a slot (up 1, right 2, down 3, left 4) and moves the highlight
 * there. Slot numbers are 1-based and index arrays at slotNum - 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUDWeaponWheel : MonoBehaviour
{
    public FlightController controls;
    public Fighter fighter;
    public GUITemplate[] slots;
    public int activeSlot = 0;

    public Transform selectedGUI;
    public AudioClip selectSound;

    void Awake()
    {
        // Starts hidden, so Update does not run until the object is activated.
        gameObject.SetActive(false);
    }

    void Update()
    {
        int selectedSlot = activeSlot;

        if (controls.mouseControls)
        {
            Vector2 wheelpos = FlightController.GetMouseStickRaw();

            // The mouse needs more than 0.5 on the dominant axis; e.g. (0.3, 0.6) picks slot 1,
            // while (0.6, 0.6) ties and keeps the current slot.
            if (wheelpos.y > 0.5f && wheelpos.y > Mathf.Abs(wheelpos.x))
                selectedSlot = 1;
            else if (wheelpos.x > 0.5f && wheelpos.x > Mathf.Abs(wheelpos.y))
                selectedSlot = 2;
            else if (wheelpos.y < -0.5f && wheelpos.y < -Mathf.Abs(wheelpos.x))
                selectedSlot = 3;
            else if (wheelpos.x < -0.5f && wheelpos.x < -Mathf.Abs(wheelpos.y))
                selectedSlot = 4;
        }
        else
        {
            Vector2 wheelpos = ControlInput.GetRawStick(EStick.Left);

            // Here there is no 0.5 threshold, so any strictly dominant nonzero axis picks a slot,
            // and a centred stick keeps the current one.
            if (wheelpos.y > 0f && wheelpos.y > Mathf.Abs(wheelpos.x))
                selectedSlot = 1;
            else if (wheelpos.x > 0f && wheelpos.x > Mathf.Abs(wheelpos.y))
                selectedSlot = 2;
            else if (wheelpos.y < 0f && wheelpos.y < -Mathf.Abs(wheelpos.x))
                selectedSlot = 3;
            else if (wheelpos.x < 0f && wheelpos.x < -Mathf.Abs(wheelpos.y))
                selectedSlot = 4;
        }

        // Only reached when nothing was ever selected and no direction is held.
        if (selectedSlot == 0)
        {
            selectedGUI.gameObject.SetActive(false);
        }
        else if (selectedSlot != activeSlot && isSlotOccupied(selectedSlot))
        {
            activeSlot = selectedSlot;
            selectedGUI.gameObject.SetActive(true);
            selectedGUI.position = slots[activeSlot - 1].transform.position;
            controls.audio.PlayOneShot(selectSound);
        }
    }

    bool isSlotOccupied(int slotNum)
    {
        try
        {
            // A slot counts as occupied when the group's first child has children; the catch turns
            // a bad index or missing child into false.
            return controls.weaponGroups[slotNum - 1].GetChild(0).childCount > 0;
        }
        catch
        {
            return false;
        }
    }

    void DiscoverWeapon(Transform weaponGroupRoot, int slotNum)
    {
        GUITemplate slot = slots[slotNum - 1];
        WeaponDescription desc = new WeaponDescription(weaponGroupRoot);

        if (!desc.isValid)
        {
            ClearSlot(slotNum);
            return;
        }

        slot.gameObject.SetActive(true);

        Transform bulletMesh = slot.transform.Find("graphics/mesh");

        Destroyable destroyable = controls.puppet.GetComponent<Destroyable>();

        bulletMesh.GetComponent<MeshFilter>().sharedMesh = desc.bulletMesh;
        
        // Tints the slot's mesh with the puppet's team material.
        TeamSettings.Instance.SetTeamMaterial(bulletMesh.gameObject, destroyable.team);

        Dictionary<string, string> template;

        template = new Dictionary<string, string>() { { "shortName", desc.shortName } };
 
        slot.OnUpdateGUI(template);
    }

    public void SetPuppet(FlightController newControls)
    {
        controls = newControls;

        // Always visits slots 1–4; groups beyond four are ignored and slots without a group are
        // cleared.
        for (int i = 1; i <= 4; i++)
        {
            if (i <= controls.weaponGroups.Length)
                DiscoverWeapon(controls.weaponGroups[i - 1], i);
            else
                ClearSlot(i);
        }
    }

    void ClearSlot(int slotNum)
    {
        slots[slotNum - 1].gameObject.SetActive(false);
    }
}
