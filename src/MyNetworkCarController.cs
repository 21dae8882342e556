/*
 * Keeps one car's height, forward position and pitch in step between two players using networked
 * variables. The local player pushes changes, the host writing directly and a client sending
 * unreliable commands. Remote copies lerp toward the received values. The class also runs the
 * match: a client sends its unlocked-level count, the host picks a random level both players have,
 * and once two players exist and both scene flags are set, an RPC starts a countdown and spawns a
 * car for each remote player. Finish results are relayed the same way, and the results text is
 * built from them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking;

public class MyNetworkCarController : NetworkBehaviour
{
    [SerializeField]
    private float _posLerpRate = 15;
    [SerializeField]
    private float _rotLerpRate = 15;
    [SerializeField]
    private float _posThreshold = 0.1f;
    [SerializeField]
    private float _rotThreshold = 1;

    private float timer_interval_send = 1;

    // SyncVar for position and rotation values over network
    [SyncVar]
    private float _posY;
    [SyncVar]
    private float _posZ;
    [SyncVar]
    private short _angX;
    public Transform trans;
    /// <summary>
    /// Static and shared. It is filled in Start and emptied in OnDestroy, and the race only starts
    /// when it holds exactly 2.
    /// </summary>
    public static List<MyNetworkCarController> all_players = new List<MyNetworkCarController>();
    public string display_name = "Player";//от кого данные
    private float timer;
    private bool is_starting;
    public static bool is_client_scene_loaded;
    public static bool is_server_scene_loaded;

    public bool is_finished;
    public int race_time;
    public short points;

    //client-to-server:
    [Command(channel = Channels.DefaultUnreliable)]
    void CmdSendPosition(float posY, float posZ)
    {
        _posY = posY;
        _posZ = posZ;
    }

    //client-to-server:
    [Command(channel = Channels.DefaultUnreliable)]
    void CmdSendRotation(short angX)
    {
        _angX = angX;
    }

    private bool IsPositionChanged()
    {
        // Compares against the last synced values, not the previous frame, so slow drift still
        // triggers a send once it passes the threshold.
        return (Vector3.Distance(trans.position, new Vector3(0, _posY, _posZ)) > _posThreshold);
    }

    // Return whether relevant player data has changed an update is needed
    private bool IsRotationChanged()
    {
        // DeltaAngle handles wraparound. For example, 359 and 1 differ by 2 degrees, not 358.
        return Mathf.Abs(Mathf.DeltaAngle(trans.localEulerAngles.x, _angX)) > _rotThreshold;
    }

    // Wrapper called by network engine to read the channel
    public override int GetNetworkChannel()
    {
        return Channels.DefaultUnreliable;
    }

    // Wrapper called by network engine to read send rate
    public override float GetNetworkSendInterval()
    {
        return 0.01f;
    }

    void Awake()
    {
        // Keeps the player object alive across the level load started by RpcLoadLevel.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        if (isLocalPlayer)
        {
            // Clears the static readiness flags so a new session cannot reuse the previous match's
            // state.
            is_client_scene_loaded = is_server_scene_loaded = false;
            CarController.multiplayer_start_time = 0;

            Debug.Log(" connectionToClient: " + connectionToClient);
            Debug.Log("connectionToServer: " + connectionToServer);

            if (!isServer)
            {
                // Only a non-host local player opens level negotiation. The host waits for that
                // command.
                CmdDoLevelCount(CountAvailableLevels());
            }
        }

        all_players.Add(this);
    }

    void OnDestroy()
    {
        if (all_players.Contains(this))
        {
            all_players.Remove(this);
            // The car spawned for a remote player in RpcStartRace is destroyed with it. The local
            // car is left alone.
            if (!isLocalPlayer && trans != null)
            {
                Destroy(trans.gameObject);
            }
            Debug.Log("Remove player from all_players!");
        }
    }

    void Update()
    {
        if (isLocalPlayer)
        {
            if (timer_interval_send >= 0.01f && trans != null)
            {
                bool pos_changed = IsPositionChanged();
                if (pos_changed)
                {
                    // The host can write its SyncVars itself. A client must go through a Command,
                    // which the server applies and then replicates.
                    if (isServer)
                    {
                        _posY = trans.position.y;
                        _posZ = trans.position.z;
                    }
                    else
                    {
                        CmdSendPosition(trans.position.y, trans.position.z);
                    }
                }

                bool rot_changed = IsRotationChanged();
                if (rot_changed)
                {
                    if (isServer)
                    {
                        // The cast truncates, so 12.7 degrees is sent as 12.
                        _angX = (short)trans.localEulerAngles.x;
                    }
                    else
                    {
                        CmdSendRotation((short)trans.localEulerAngles.x);
                    }
                }
            }
            timer_interval_send += Time.deltaTime;

            // Every half second the host checks whether both sides have reported a loaded scene,
            // then starts the race once.
            if (timer > 0.5f)
            {
                if (isServer && !is_starting && all_players.Count == 2 && is_client_scene_loaded && is_server_scene_loaded)
                {
                    RpcStartRace();
                    is_starting = true;
                }
                timer = 0;
            }
            timer += Time.deltaTime;
        }
        else if (trans != null)
        {
            // Remote copies move toward the latest synced values. At 60 fps the factor is about
            // 0.25 per frame, and Lerp clamps it at 1 when frames are slow.
            InterpolatePosition();
            InterpolateRotation();
        }

        if (Debug.isDebugBuild && isLocalPlayer && (Input.GetKeyDown(KeyCode.Space) || Input.touchCount >= 2))//test
        {
            Debug.Log("Test. isServer: " + isServer);
            if (isServer)
            {
                RpcStartRace();
            }
            else
            {
                CmdDoLevelCount(5);
            }
        }
    }

    void FixedUpdate()
    {
        if (!isLocalPlayer)
        {
            return;
        }
    }

    void InterpolatePosition()
    {
        trans.position = Vector3.Lerp(trans.position, new Vector3(0, _posY, _posZ), Time.deltaTime * _posLerpRate);
    }

    // Update rotation with data from last received event
    void InterpolateRotation()
    {
        trans.rotation = Quaternion.Lerp(trans.rotation, Quaternion.Euler(_angX, 0, 0), Time.deltaTime * _rotLerpRate);
    }


    [Command(channel = Channels.DefaultReliable)]//надежный метод передачи
    void CmdDoLevelCount(short client_available_lvls)
    {
        Debug.Log("CmdDoLevelCount: " + client_available_lvls);
        short server_available_lvls = CountAvailableLevels();
        // Takes the smaller count. Random.Range with ints excludes its maximum, so the result is
        // 1..shortest. Example: server 5 and client 3 give 1 to 3. If either count is 0, Range
        // returns 0 and level 1 is chosen.
        short shortest_lvl_count = server_available_lvls < client_available_lvls ? server_available_lvls : client_available_lvls;

        short selected_lvl = (short)(Random.Range(0, shortest_lvl_count) + 1);
        RpcLoadLevel(selected_lvl);
    }

    [ClientRpc(channel = Channels.DefaultReliable)]
    void RpcLoadLevel(short selected_lvl)
    {
        Debug.Log("RpcLoadLevel: " + selected_lvl);
        // Runs on every client, including the host, so both players load the same level.
        Menu.I.StartRaceGo(selected_lvl);
    }

    [Command(channel = Channels.DefaultReliable)]
    void CmdSceneLoaded()//server's logic
    {
        Debug.Log("Client Scene loaded");
        is_client_scene_loaded = true;
    }

    [ClientRpc(channel = Channels.DefaultReliable)]
    void RpcStartRace()
    {
        // The 4-second countdown uses each machine's own clock, and a non-host starts 0.01 s
        // earlier.
        CarController.multiplayer_start_time = Time.time + 4;
        if (!isServer)
        {
            CarController.multiplayer_start_time -= 0.01f;
        }
        foreach (MyNetworkCarController player in all_players)
        {
            if (player != null)
            {
                if (!player.isLocalPlayer)
                {
                    // Spawns a copy of the local car 10 units behind it for every remote player,
                    // then binds it to that player.
                    GameObject car_go = Instantiate(Main.instance_car, Main.instance_car.transform.position - Vector3.forward * 10, Main.instance_car.transform.rotation);
                    player.SetCarTrans(car_go.transform);
                }
            }
        }
    }

    //server-to-client:
    [ClientRpc(channel = Channels.DefaultReliable)]
    void RpcFinishOnServer(int _race_time, short _distance, short _points)
    {
        // The host already holds its own result, so only clients record it.
        if (!isServer)
        {
            Debug.Log("Server car finished: " + _race_time + ". (isLocalPlayer: " + isLocalPlayer +")");

            is_finished = true;
            race_time = _race_time;
            points = _points;
        }
    }

    //client-to-server:
    [Command(channel = Channels.DefaultReliable)]
    void CmdFinishOnClient(int _race_time, short _distance, short _points)
    {
        // Runs on the server, recording the client's result on this player object there.
        Debug.Log("Client car finished: " + _race_time + ". (isLocalPlayer: " + isLocalPlayer + ")");
        is_finished = true;
        race_time = _race_time;
        points = _points;
    }

    public void SetCarTrans(Transform tr)//вызовется только на клиенте когда создается обьект на кое-чьем-то клиенте
    {
        // Binding a car also marks this side's scene as loaded: the host sets its flag directly,
        // and a client reports through CmdSceneLoaded.
        trans = tr;
        if (isServer)
        {
            is_server_scene_loaded = true;
        }
        else
        {
            CmdSceneLoaded();
        }
    }

    public void Finish(int _race_time, short _distance, short _points)
    {
        // Only the local player reports a finish. A remote copy would send a duplicate.
        if (!isLocalPlayer)
        {
            return;
        }
        if (isServer)
        {
            RpcFinishOnServer(_race_time, _distance, _points);
        }
        else
        {
            CmdFinishOnClient(_race_time, _distance, _points);
        }
    }

    public static void ClearMultiplayerRating()
    {
        Menu.I.multiplayer_results_pos.text = string.Empty;
        Menu.I.multiplayer_results_name.text = string.Empty;
        Menu.I.multiplayer_results_time.text = string.Empty;
        Menu.I.multiplayer_results_points.text = string.Empty;
    }

    public void FillMultiplayerRating(string pos, string player_name, int _race_time, int _points)
    {
        Debug.Log(pos + " = " + player_name + " = " + _race_time + " = " + _points);
        string color1 = string.Empty;
        string color2 = "\n";
        // Colors the local player's row and moves the marker to the first row (pos "1" or "???")
        // or the second.
        if (player_name == BridgePHP.player.name)
        {
            color1 = "<color=#D9421EFF>";
            color2 = "</color>\n";

            Vector3 marker_pos = Menu.I.multiplayer_results_pos_marker.localPosition;
            if (pos == "1" || pos == "???")
            {
                marker_pos.y = -0.985f;
            }
            else
            {
                marker_pos.y = -1.39f;
            }
            Menu.I.multiplayer_results_pos_marker.localPosition = marker_pos;
        }

        string player_name_tmp = Menu.I.multiplayer_results_name.text;
        // For names over 10 characters, the name field is used for measuring. Characters are added
        // until the rendered width passes 3 units, and the field's text is restored afterwards.
        // The character that crosses the limit is kept.
        if (player_name.Length > 10)
        {
            Menu.I.multiplayer_results_name.text = player_name;
            Renderer name_renderer = Menu.I.multiplayer_results_name.GetComponent<Renderer>();
            float max_width = 3f;
            Menu.I.multiplayer_results_name.text = player_name.Substring(0, 10);
            for (int i = 10; i < player_name.Length; i++)
            {
                Menu.I.multiplayer_results_name.text += player_name[i];
                if (name_renderer.bounds.size.x > max_width)
                {
                    break;
                }
            }
            player_name = Menu.I.multiplayer_results_name.text;
            Menu.I.multiplayer_results_name.text = player_name_tmp;
        }

        Menu.I.multiplayer_results_pos.text += color1 + pos + color2;
        Menu.I.multiplayer_results_name.text += color1 + player_name + color2;
        // Time is in hundredths of a second. For example, 7534 becomes 75.34 s, shown as
        // "1:15.34".
        Menu.I.multiplayer_results_time.text += color1 + string.Format("{0}:{1:00.00}", ((int)(_race_time / 100f) / 60), (_race_time / 100f) % 60f) + color2;
        Menu.I.multiplayer_results_points.text += color1 + _points + color2;
    }

    public short CountAvailableLevels()
    {
        short count = 0;
        foreach (Level lvl in Menu.I.levels)
        {
            //если не последний уровень и есть хоть какие-то очки, то как-бы открыт
            if (lvl.id > 0 && lvl.id <= 8 && lvl.GetCurrentPoints() != 0)
            {
                count++;
            }
        }
        return count;
    }
}
