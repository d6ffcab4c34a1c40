/*
 * Opens the multiplayer shop when this object is clicked and FirebaseAuth reports a login. On
 * start in the scene named MultiplayerScene, with a user to visit set, it asks FirebaseAuth to
 * fetch and spawn the remote object. In that scene the shop opens with the sell UI and get-gold UI
 * hidden.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class MultiplayerShopController : MonoBehaviour, IPointerClickHandler
{
    public FirebaseAuth _firebaseAuth;

    private void Start()
    {
        var currentScene = SceneManager.GetActiveScene();
        
        _firebaseAuth = FindObjectOfType<FirebaseAuth>();

        if (currentScene.name.Equals("MultiplayerScene") && !string.IsNullOrEmpty(FirebaseAuth._userIdToVisit))
        {
            _firebaseAuth.getAndSpawnRemoteObj();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_firebaseAuth == null)
        {
            _firebaseAuth = FindObjectOfType<FirebaseAuth>();
        }
        
        if (_firebaseAuth.isLoggedIn())
        {
            InteractMenuController.instance.showMultiplayerShop(gameObject);
            _firebaseAuth.stackAndClean();
            _firebaseAuth.getUserStoreData();
            _firebaseAuth.setUserGoldText();
            
            if (SceneManager.GetActiveScene().name.Equals("MultiplayerScene"))
            {
                _firebaseAuth.setSellUIEnabled(false);
                _firebaseAuth._getGoldUI.SetActive(false);
            }
        }
    }
}
