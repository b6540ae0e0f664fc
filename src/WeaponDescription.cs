/*
 * Builds a display snapshot of one weapon group. The constructor takes the group root, finds the
 * first Weapon among its children, and copies fixed values from that weapon and its bullet prefab;
 * guidance fields come from a GuidedMissile on the prefab when there is one. UpdateData then
 * copies the changing clip, ammo and reload values, so it can be called again to follow reloads. A
 * null root, or a root with no Weapon, leaves isValid false and skips UpdateData.
 */
using UnityEngine;

public class WeaponDescription {
    private Weapon waffe;
    private Bullet kugel;
    /// <summary>
    /// Counts the root's direct children, not Weapon components; UpdateData uses it as the
    /// multiplier, so two hardpoints with a 5-round clip give clipSize 10.
    /// </summary>
    private int weaponCount;

    public float lockOnSpeed = 30;
    public Transform weaponGroupRoot;
    public string shortName;
    public int clipSize;
    public int maxClipSize;
    public float reloadRate;
    public float reloadCooldown;
    public int ammo;
    public int range;
    public float speed;
    public float targetCone;
    public GuidanceMethod guidanceMethod;
    public GuidanceAspect guidanceAspect;
    public Texture2D targetConeTexture;
    public Mesh bulletMesh;
    public bool isValid = true;

    public WeaponDescription(){

    }

    public WeaponDescription(Transform weaponGroup) {
        if (weaponGroup == null) {
            isValid = false;
            return;
        }

        this.weaponGroupRoot = weaponGroup;

        weaponCount = weaponGroup.childCount;
        this.waffe = weaponGroup.GetComponentInChildren<Weapon>();

        if (this.waffe != null) {
            this.kugel = waffe.bulletPrefab.GetComponent<Bullet>();

            this.speed = this.kugel.speed;

            GuidedMissile missile = waffe.bulletPrefab.GetComponent<GuidedMissile>();
            if (missile != null) {
                this.targetCone = missile.targettingCone;
                this.lockOnSpeed = missile.lockOnSpeed;
                this.guidanceMethod = missile.guidance;
                this.guidanceAspect = missile.aspect;
            } else {
                // Weapon.FireAt turns each shot by up to accuracy degrees in any direction, so the
                // cone is twice that wide: accuracy 3 gives 6.
                this.targetCone = this.waffe.accuracy * 2;
            }
            this.reloadRate = this.waffe.reloadRate;
            this.targetConeTexture = this.waffe.targetConeTexture;
            this.shortName = this.waffe.bulletPrefab.GetComponent<Description>().shortName;

            MeshFilter bulletMeshFilter = waffe.bulletPrefab.transform.Find("graphics").GetComponent<MeshFilter>();

            if (bulletMeshFilter != null) {
                this.bulletMesh = waffe.bulletPrefab.transform.Find("graphics").GetComponent<MeshFilter>().sharedMesh;
            }

            UpdateData();
        } else {
            isValid = false;
        }
    }

    public bool isBomb {
        get {
            // range is truncated to an int in UpdateData, so a bullet range below 1 also counts as
            // a bomb.
            return this.range <= 0;
        }
    }

    public float reloadPercent {
        get {
            // Fraction of the current reload step completed: reloadRate 0.5 with cooldown 0.2
            // gives 0.6.
            return (this.reloadRate - this.reloadCooldown)/this.reloadRate;
        }
    }

    public void UpdateData() {
        if (this.waffe == null) {
            return;
        }

        // Totals across the group. Ammo of -1, which Weapon treats as unlimited, becomes
        // -weaponCount here, so it stays negative.
        this.clipSize = this.waffe.clipSize * this.weaponCount;
        this.maxClipSize = this.waffe.maxClipSize * this.weaponCount;
        this.ammo = this.waffe.ammo * this.weaponCount;
        this.range = (int)this.kugel.range;

        this.reloadCooldown = this.waffe.reloadCooldown;
    }
}
