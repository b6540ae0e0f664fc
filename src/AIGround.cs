/*
 * Walks this object across the continent grid toward the first valid land spot, one A* waypoint at
 * a time. Start finds the scene's generators and overworld, then GoTo plans a hex path and
 * SetNextDestination moves its first entry into pathDestination. FixedUpdate steps toward that
 * world point each physics tick and takes the next waypoint on arrival. A zero pathDestination
 * means there is no current target.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIGround : MonoBehaviour {
    public Vector3 destination;
    public List<Vector2> path;
    public float speed = 10f;

    private SkyRogueContinentGenerator continentGen;
    private Overworld overworld;
    private SiteGenerator generator;
    private Vector3 pathDestination;

    void Start() {
        path = new List<Vector2>();
        continentGen = FindObjectOfType<SkyRogueContinentGenerator>();
        overworld = FindObjectOfType<Overworld>();
        generator = FindObjectOfType<SiteGenerator>();

        destination = generator.GetFirstValidSpot(continentGen.grid, SiteRenderer.isValidLandSpot);
        destination = Overworld.HexToWorldPosition(destination, overworld.chunkSize);

        // A zero result skips planning, matching the zero "no target" value that FixedUpdate
        // checks.
        if (destination != Vector3.zero) {
            GoTo(destination);
        }
    }

    void FixedUpdate() {
        if (pathDestination != Vector3.zero) {
            Vector3 towardsDestination = (pathDestination - transform.position);
            Vector3 direction = towardsDestination.normalized;

            // Step length is speed times the fixed timestep, for example 10 * 0.02 = 0.2 units per
            // tick.
            direction *= speed * Time.fixedDeltaTime;

            transform.Translate(direction);

            // The distance was taken before this tick's move, and a squared 0.1 means within about
            // 0.32 units.
            if (towardsDestination.sqrMagnitude < 0.1f) {
                SetNextDestination();
            }
        }
    }

    private void GoTo(Vector3 newDestination) {
        Vector2 point = Overworld.WorldToHexPosition(transform.position, overworld.chunkSize);
        Vector2 destinationPoint = Overworld.WorldToHexPosition(newDestination, overworld.chunkSize);
        path = AStar.GetPathTo(continentGen.grid, point, destinationPoint);
        SetNextDestination();
    }

    private void SetNextDestination() {
        if (path != null && path.Count > 0) {
            Vector2 nextDestination = path[0];
            // Waypoint height is the grid value scaled by maxElevation, and the path is used up
            // from the front.
            float nextElevation = continentGen.grid[(int)nextDestination.x, (int)nextDestination.y] * overworld.maxElevation;
            Vector3 nextVector = new Vector3(nextDestination.x, nextElevation, nextDestination.y);
            pathDestination = Overworld.HexToWorldPosition(nextVector, overworld.chunkSize);
            path.RemoveAt(0);
        } else {
            pathDestination = Vector3.zero;
        }
    }

    void OnDrawGizmos() {
        // No path was found.
        if (path == null) {
            return;
        }
        foreach (Vector2 nextDestination in path) {
            // The raw grid value is used as the height here, without the maxElevation scaling.
            float h = continentGen.grid[(int)nextDestination.x, (int)nextDestination.y];
            Vector3 point = new Vector3(nextDestination.x, h, nextDestination.y);
            Vector3 worldPoint = Overworld.HexToWorldPosition(point, overworld.chunkSize);
            // Only the remaining waypoints are drawn, because the current target has already been
            // removed from path.
            Gizmos.DrawWireSphere(worldPoint, overworld.chunkSize.y);
        }
    }
}
