/*
 * Holds one replay record: position, ids, name, time, points and path.
 */
using UnityEngine;

public class Replay {
    public int pos;
    public int id;
    public int user_id;
    public string name;
    public int time;
    public int points;
    public string path;
}
