/*
 * Static counters held in memory; ShowRateUsDialog increments CurrentGameTurn.
 */
using UnityEngine;

public class GlobalVariables {
    public static int CurrentGameTurn;
    public static int TotalGames;
}
