using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel;

/// <summary>
/// Where the player starts: on Start it spawns the account's current ship here, in this spawner's
/// scene so that the ship goes when the mission is unloaded, and registers it with
/// EventManager.RegisterPlayer for the scripts that follow the player.
/// </summary>
public class PlayerSpawner : MonoBehaviour
{
    void Start()
    {
        GameObject prefab = Singleton<Database>.Instance.GetTank(Singleton<Account>.Instance.CurrentShipIndex).Prefab;
        GameObject ship = Instantiate(prefab, transform.position, transform.rotation, null);
        SceneManager.MoveGameObjectToScene(ship, gameObject.scene);
        EventManager.RegisterPlayer(ship.transform);
    }
}
