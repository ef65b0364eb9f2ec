/*
 * Receives string callbacks on a persistent Unity object and logs them. The object renames itself
 * and survives scene loads; each callback is checked against four fixed values.
 */
using UnityEngine;
using System;

public class AndroidCustomAPI : MonoBehaviour
{
    public static AndroidCustomAPI instance;

    void Awake()
    {
        // Renames the object to the class name, "AndroidCustomAPI", which is also the name
        // InitAndroidCustomAPI gives it.
        gameObject.name = GetType().ToString();
        DontDestroyOnLoad(this);
    }

    public void OnRewardCall(string adtype)
    {
        Debug.Log("pay_ " + "AndroidCustomAPI.OnRewardCallback(), adtype is " + adtype);
        // The comparisons are exact and case-sensitive. A null adtype throws at the first Equals.
        if (adtype.Equals("reward"))
        {
            Debug.Log("");
        }
        if (adtype.Equals("Pay_success"))
        {
            Debug.Log("");
        }
        if (adtype.Equals("raffle"))
        {
            Debug.Log("");
        }
        if (adtype.Equals("skin"))
        {
            Debug.Log("");
        }

    }

    public void OnTestCall(string str)
    {
    }


}
