/*
 * Holds one leaderboard row: position, player id, name, country id and points.
 */
using UnityEngine;

public class Rating {
    public int pos;
    public int id;
    public string name;
    public int country_id;
    public int points;
}
