using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a list of followers up to a set capacity. In FollowInLine each follower trails the one
/// before it, and in AlwaysFollowTheLeader all of them trail this object.
/// </summary>
public class Followable : MonoBehaviour
{
    [SerializeField] [Header("Settings")] [Tooltip("Cantidad maxima de seguidores")]
    private int followersCapacity;
    [SerializeField] [Tooltip("¿De que manera se va a seguir?")] private TypesOfFollow typeOfFollow;

    [Header("Current State")] [Tooltip("Seguidores actuales")]
    public List<Follower> followers;
    [Tooltip("Número actual de seguidores")]
    public int activeFollowers;
    #region Encapsulation

    public int FollowersCapacity
    {
        get => followersCapacity;
        set => followersCapacity = value;
    }
    #endregion
    
    enum TypesOfFollow
    {
        FollowInLine,
        AlwaysFollowTheLeader,
    }

    #region Core

    private void Awake()
    {
        followers = new List<Follower>();
    }

    /// <summary>
    /// Ignores a follower that is already in the list. A full list only accepts the newcomer when
    /// the capacity is 1, swapping out the current follower.
    /// </summary>
    public void NewFollower(Follower newFollower)
    {
        //Comprobaremos si el seguidor ya existe
        bool newFollowerExist = true;

        for (int i = 0; i < followers.Count; i++)
        {
            if (followers[i] == newFollower)
            {
                newFollowerExist = false;
                //Si lo encontramos, deberemos salir del bucle
                break;
            }
        }
        
        //Si el seguidor no se encuentra en la lista
        if (newFollowerExist)
        {
            //Comprobaremos si tenemos suficiente espacio para añadirlo a los seguidores
            if (activeFollowers < followersCapacity)
            {
                switch (typeOfFollow)
                {
                    case TypesOfFollow.FollowInLine:
                        //Lo añadimos a la lista de seguidores
                        if (followers.Count > 0)
                        {
                            // A null target means the follower follows this object directly.
                            // Otherwise it trails the previous last follower.
                            newFollower.StartFollow(this, followers[followers.Count - 1].transform);
                        }
                        else
                        {
                            newFollower.StartFollow(this, null);
                        }
                        break;

                    case TypesOfFollow.AlwaysFollowTheLeader:
                        //Lo añadimos a la lista de seguidores
                        newFollower.StartFollow(this, null);
                        break;

                }

                // The new follower is added only after it has been linked to the old tail, so it
                // never ends up following itself.
                followers.Add(newFollower);
                
                activeFollowers++;
            }
            else
            {
                //Si nos encontramos en el caso de estar el seguidor activo solo pasa un seguidor a la vez
                if (followersCapacity == 1 && activeFollowers == followersCapacity)
                {
                    //Paramos el seguimiento del primer seguidor
                    followers[0].StopFollow();
                    // In this swap, activeFollowers stays at 1 and the newcomer takes index 0,
                    // which is the index used in the line below.
                    followers.RemoveAt(0);
                    followers.Add(newFollower);
                    
                    followers[activeFollowers - 1].StartFollow(this, null);
                }
            }
        }
    } 
    

    /// <summary>
    /// Rebuilds the chain after a removal: index 0 follows this object and each later follower
    /// trails the previous one.
    /// </summary>
    public void UpdateFollowersPositions()
    {
        if (typeOfFollow == TypesOfFollow.FollowInLine)
        {
            for (int i = 0; i < followers.Count; i++)
            {
                //En el caso de ser el primer elemento seguimos al jugador
                if (i == 0)
                {
                    followers[i].StartFollow(this, null);
                }
                else
                {
                    followers[i].StartFollow(this, followers[i - 1].transform);
                }
            }
        }
    }

    public void CleanAll()
    {
        for (int i = 0; i < followers.Count; i++)
        {
            followers[i].StopFollow();
        }
        
        followers.Clear();

        activeFollowers = 0;
    }

    /// <summary>
    /// The count is decremented even when the follower is not in the list.
    /// </summary>
    public void Clean(Follower unfollower)
    {
        //Restamos un positivo
        activeFollowers--;
        
        followers.Remove(unfollower);
        UpdateFollowersPositions();
    }
    
    #endregion
    
}
