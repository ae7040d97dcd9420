using UnityEngine;

/// <summary>
/// Holds the player's health, pause and game over, which the enemies read and lower; the game is
/// over once health has fallen to 0.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static bool isPause, GameOver;
    public static float MAX_HEALTH = 100;

    void Start()
    {
        isPause = false;
        GameOver = false;
        MAX_HEALTH = 100;
    }

    void Update()
    {
        if (MAX_HEALTH <= 0)
        {
            GameOver = true;
        }
    }
}
