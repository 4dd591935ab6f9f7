using UnityEngine;
using UnityEngine.Events;


// Création de l'event qui contient un boolean pour savoir si ça devient invisible ou visible
[System.Serializable]
public class VisibleEvent : UnityEvent<bool>
{ }

// Script à ajouter comme component dans un objet qui à besoin de savoir si il est visible / invisible
public class VisibleEvents : MonoBehaviour {

    /// <summary>
    /// Unity calls OnBecameVisible and OnBecameInvisible only on objects with a renderer, so the
    /// event fires true or false when any camera, including the scene view, starts or stops seeing
    /// it.
    /// </summary>
    public VisibleEvent OnVisible; // Reference a l'éevnement créé

    void OnBecameInvisible() // Si invisible
    {
        if (OnVisible != null)
            OnVisible.Invoke(false); // envoie l'event avec le boolean à false
    }

    void OnBecameVisible() // Si visible
    {
        if (OnVisible != null)
            OnVisible.Invoke(true); // envoie l'event avec le boolean à true
    }
}
