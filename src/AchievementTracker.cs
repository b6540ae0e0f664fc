/*
 * Listens for game messages; only OnDestroyed and OnLevelComplete hold statements, the first
 * reading the player's Airfoil when something else is destroyed, the second logging a line.
 */
using UnityEngine;

public class AchievementTracker : MonoBehaviour
{
    Director director;
    bool neverBuy = true;
    int startingLevel = 1;
    
    void Awake()
    {
    }
    
    void Start()
    {
    }

    void OnPlayerDeath()
    {
    }

    void OnDestroyed(DamageEvent deathEvent) {
        // Returns early when the player itself is the victim.
        if (deathEvent.victim == Director.Instance.player.gameObject) {
            return;
        }
        Airfoil playerAirfoil = Director.Instance.player.GetComponent<Airfoil>();
        if (playerAirfoil.isStalling) {

        }
    }
    
    void OnLevelComplete()
    {
        Debug.Log(">>> achievements: OnLevelComplete");
    }
    
    void AddTokens(int amount) {
    }
    
    void OnProgressSaved()
    {
    }
}
