/*
 * Shows a leaderboard in TextMesh columns with flags, filtered by a tab and a segment. ChangeTab
 * and ChangeSegment clear the display and call LoadRating. LoadRating either asks BridgePHP for
 * data or, when the cached rows for that tab and segment are recent, fills the panel from cache.
 * LoadRatingFromWWW stores downloaded rows with their load time and redraws. FillRatingPanel draws
 * up to 11 rows starting at rating_scroll, which Update changes from mouse drag, the scroll wheel
 * or a one-finger swipe, redrawing after each change.
 */
using UnityEngine;

public class RatingController : MonoBehaviour {
    public static RatingController I;

    
    public TextMesh r_pos, r_name, r_points;    //info on rating window

    public static string orange_color = "#F75C32";
    public static string orange_color_light = "#F8A48EFF";

    private RatingTab current_tab;
    public TabItem[] tab_items;
    public Color tab_active, tab_inactive;

    private bool is_init_complete =false;

    private RatingSegment current_segment;    
    public Renderer[] segment_renderers;
    public TextMesh local_segment_textmesh;

    public Transform loading_go;
    public static bool is_loading;

    //actual rating (2 tabs & n segments)
    public Rating[,][] rating = new Rating[5,2][];
    /// <summary>
    /// Holds the Time.time of the last load for each tab and segment; 0 means never loaded, which
    /// forces a fetch.
    /// </summary>
    private float[,] rating_load_time = new float[5, 2];

    public TextMesh error_label;

    public GameObject flag_prefab;
    public Transform flag_container;

    public GameObject google_play_rating_butt;
    public GameObject game_center_rating_butt;

    void Awake() {
        I = this;
        google_play_rating_butt.SetActive(false);
        game_center_rating_butt.SetActive(false);
    }

    // Use this for initialization
    void OnEnable () {
        // The scroll marker stays hidden until FillRatingPanel finds more than 11 rows.
        scroll_point.gameObject.SetActive(false);

        InitSegment();

        ChangeTab((int)current_tab);
        UpdateFilterGUI();
    }

    public void InitSegment() {
        // If the player's country name is still empty, "??" is shown and the flag stays false, so
        // the next OnEnable tries again.
        if (!is_init_complete) {
            string country_name = BridgePHP.GetCountryNameFromID(BridgePHP.player.country_id);

            if (country_name == string.Empty)
                country_name = "??";
            else
                is_init_complete = true;

            if (local_segment_textmesh != null)
                local_segment_textmesh.text = country_name;
        }
    }

    //region tabs --------------------
    public void ChangeTab(int rating_tab_id) {
        // While a load is in progress the tab is not switched, but the tab colors below are still
        // refreshed from the unchanged current_tab.
        if (!is_loading) {
            //clean rating display
            CleanRating();

            current_tab = (RatingTab)rating_tab_id;

            LoadRating(rating_tab_id, (int)current_segment);
        }

        foreach(TabItem tab_item in tab_items)
            foreach (Transform child in tab_item.transform)
                if (child.name == "bg") 
                    child.gameObject.GetComponent<Renderer>().material.color = (tab_item.id == (int)current_tab) ? tab_active : tab_inactive;
    }
    //endregion ----------


    //region SEGMENT - LOCAL/COUNTRY ------------
    public void ChangeSegment(int segment_id) {
        if (!is_loading) {
            //clean rating display
            CleanRating();

            current_segment = (RatingSegment)segment_id;

            LoadRating((int)current_tab, segment_id);
        }

        UpdateFilterGUI();
    }

    //to change filter image colors
    private void UpdateFilterGUI() {
        //change country filter button colors
        int i = 0;
        foreach (Renderer seg_rend in segment_renderers) {
            Color seg_color = Color.white;
            // Renderers are matched to segments by array order: the selected one is opaque white,
            // the others get 0.2 alpha.
            if (i != (int)current_segment) {
                seg_color.a = 0.2f;
            }
            seg_rend.material.color = seg_color;

            //change joystick colors
            if (Main.isJoystick && Menu.I.current_button == seg_rend.gameObject) {
                // Keeps the joystick highlight's alpha in step with the segment button it is on.
                Menu.I.joystick_color_1.a = Menu.I.joystick_color_2.a = seg_color.a;
            }
            i++;
        }
    }
    //endregion -------------------------

    public void LoadRating(int rating_tab_id, int segment_id) {
        float load_time = rating_load_time[rating_tab_id, segment_id];
        // Fetches when nothing is cached, when the data was never loaded, or when it is older than
        // 60 s. For example, data loaded at 100 s comes from cache at 150 s and is reloaded at 161
        // s.
        if (rating[rating_tab_id, segment_id] == null || load_time == 0 || Time.time - load_time > 60f/*in seconds*/) {
            BridgePHP.I.StartUser(WWW_MODE.LOAD_RATING, (int)current_tab, (int)current_segment);
        } else {
            FillRatingPanel();
        }
    }

    public void LoadRatingFromWWW(int rating_tab_id, int segment_id, Rating[] rat) {
        if (rating_tab_id < rating.Length) {
            is_loading = false;

            // Stores the rows and their timestamp for this tab and segment; resetting the scroll
            // makes the redraw start at the first row.
            rating[rating_tab_id, segment_id] = rat;
            rating_load_time[rating_tab_id, segment_id] = Time.time;

            //go to begin of rating (for updated rating)
            rating_scroll = 0f;

            FillRatingPanel();
        }
    }

    /// <summary>
    /// Unity's Destroy removes the flag objects at the end of the frame; the error text is cleared
    /// along with the columns.
    /// </summary>
    private void CleanRating() {
        r_pos.text = r_points.text = r_name.text = error_label.text = string.Empty;

        foreach (Transform child in flag_container) 
            Destroy(child.gameObject);
    }

    private void FillRatingPanel() {
        if (rating == null)
            return;

        Rating[] current_rating = rating[(int)current_tab, (int)current_segment];
        if (current_rating == null || current_rating.Length == 0)
            return;

        // Clearing happens only once rows exist, so a missing or empty result leaves whatever
        // state ChangeTab or ChangeSegment left.
        CleanRating();

        int rating_length = current_rating.Length;

        // With 11 visible rows, the scroll is clamped to 0..length-11. For example, 30 rows allow
        // 0..19, so a scroll of 25 becomes 19 and rows 19 to 29 are shown.
        const int visible_count = 11;

        //the end of segment on display
        rating_scroll = Mathf.Clamp(rating_scroll, 0f, rating_length > visible_count ? rating_length - visible_count : 0);

        //optimize scroll speed
        if (rating_length < (visible_count + 3)) {
            // Shorter lists scroll more slowly: under 14 rows 0.1, under 19 0.3, under 26 0.5,
            // under 41 0.65, otherwise 1.0.
            scroll_mult_count = 0.1f;
        } else if (rating_length < (visible_count + 8)) {
            scroll_mult_count = 0.3f;
        } else if (rating_length < (visible_count + 15)) {
            scroll_mult_count = 0.5f;
        } else if (rating_length < (visible_count + 30)) {
            scroll_mult_count = 0.65f;
        } else {
            scroll_mult_count = 1.0f;
        }

        //show in rating on current display (for scroll)
        int cell_count = 0;
        // Starts at the truncated scroll value; for example, 4.7 starts at row 4.
        for (int r_i = (int)rating_scroll; r_i < rating_length; r_i++) {
            cell_count++;

            string color_start = string.Empty, color_end = "\n";
            // The player's own row is wrapped in orange rich text; id 0 is excluded, so an unset
            // player id matches no row.
            if (BridgePHP.player.id != 0 && BridgePHP.player.id == current_rating[r_i].id) {
                color_start = "<color=" + orange_color + ">";
                color_end = "</color>\n";
            }

            string country_name = BridgePHP.GetCountryNameFromID(current_rating[r_i].country_id);


            //show flag
            if (BridgePHP.I != null && country_name != string.Empty) {
                // Each flag sits 0.405 units below the previous one to line up with the text rows;
                // rows with no known country get no flag.
                GameObject flag_go = Instantiate(flag_prefab, flag_container.TransformPoint(flag_prefab.transform.position - Vector3.up * ((cell_count - 1) * 0.405f)), flag_prefab.transform.rotation);
                flag_go.GetComponent<Renderer>().material.mainTexture = BridgePHP.I.GetCountryTextureFromID(current_rating[r_i].country_id);

                flag_go.transform.SetParent(flag_container);
            }
            
            r_pos.text += color_start + current_rating[r_i].pos + color_end;
            r_name.text += color_start + current_rating[r_i].name + color_end;
            r_points.text += color_start + current_rating[r_i].points + color_end;

            // Stops once 11 rows are drawn.
            if (cell_count > (visible_count - 1))
                break;
        }


        if (!Main.isJoystick) {
            //scroll point position
            if (rating_length > visible_count) {
                if (!scroll_point.gameObject.activeSelf)
                    scroll_point.gameObject.SetActive(true);

                Vector3 new_pos = scroll_point.localPosition;
                // The marker moves by the scroll fraction between top and bottom; for example, 30
                // rows at scroll 9.5 give 9.5/19 = 0.5, which is halfway.
                new_pos.y = Mathf.Lerp(scroll_top_pos, scroll_bottom_pos, rating_scroll/((float)rating_length - visible_count));
                scroll_point.localPosition = new_pos;
            } else {
                if (scroll_point.gameObject.activeSelf)
                    scroll_point.gameObject.SetActive(false);
            }
        } else {
            scroll_point.gameObject.SetActive(false);
        }
    }

    void Update() {
        //show loading
        if (is_loading || BridgePHP.is_loading) {
            if (!loading_go.gameObject.activeSelf)
                loading_go.gameObject.SetActive(true);

            // Spins -150 degrees per second about the forward axis.
            loading_go.Rotate(Vector3.forward * -150f * Time.deltaTime);
        } else {
            if (loading_go.gameObject.activeSelf)
                loading_go.gameObject.SetActive(false);            
        }


        if (!Main.isJoystick) {
            if (!Main.isTouch) {
                //rating scroll
                if (Input.GetMouseButton(0)) {
                    // Dragging scrolls only when the pointer ray hits something on the menu's
                    // raycast layers within 40 units.
                    if (Physics.Raycast(Menu.I.cam_menu.ScreenPointToRay(Input.mousePosition), 40f, Menu.I.raycastLayers)) {
                        deltaY = 2f * Input.GetAxis ("Mouse Y") * Main.screen_mouse_mult * scroll_mult_count;
                        rating_scroll += deltaY;

                        FillRatingPanel();
                    }
                }
    
                //Check if the mouse was scrolled
                deltaY = Input.GetAxis("Mouse ScrollWheel") * 20f * scroll_mult_count;
                // A 0.01 dead zone ignores tiny wheel values; the value is subtracted, so positive
                // wheel input lowers rating_scroll toward the top rows.
                if (deltaY < -0.01f || (deltaY > 0.01f)) {
                    rating_scroll -= deltaY;

                    FillRatingPanel();
                }
            } else {
                processTouchInput();
            }
        }
    }
        
    private float deltaY;
    /// <summary>
    /// The fractional index of the first visible row; FillRatingPanel clamps it on each redraw.
    /// </summary>
    private float rating_scroll;
    public Transform scroll_point;
    public float scroll_top_pos, scroll_bottom_pos;

    private float speedFactor = 10f;

    /// <summary>
    /// Set by FillRatingPanel from the list length and applied to every input source.
    /// </summary>
    private float scroll_mult_count = 1.0f;

    private void processTouchInput() {
        // Only a single finger in the Moved phase scrolls; multitouch and other phases are
        // ignored.
        if (Input.touchCount != 1)
            return;
        Touch touch = Input.GetTouch(0);

        //should now test whether swipe started on the game board
        if (touch.phase != TouchPhase.Moved)
            return;

        if (!Physics.Raycast(Menu.I.cam_menu.ScreenPointToRay(touch.position), 40f, Menu.I.raycastLayers))
            return;

        //If we get here then a swipe has started on the gameboard  
        Vector2 my_delta = Main.FixTouchDelta(touch);

        // Combines the touch delta with speedFactor, frame time, the screen multiplier and the
        // list-length multiplier.
        deltaY = my_delta.y * speedFactor * Time.deltaTime * Main.screen_touch_mult * scroll_mult_count;
        rating_scroll += deltaY;

        FillRatingPanel();
    }
}
