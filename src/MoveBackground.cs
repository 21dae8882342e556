/*
 * Moves background pieces along z in step with a tracked car so that scenery scrolls at a rate
 * scaled by speed. Constructor pieces form a repeating strip: the first piece of a type clones
 * itself until max_parts pieces exist, and any piece left far behind the car jumps forward by
 * max_parts tiles. A skybox piece that gets too far ahead steps back instead. The static
 * count_parts tally per MoveType is shared by all pieces, and SetTargetTransform resets it.
 */
using UnityEngine;

public class MoveBackground : MonoBehaviour
{
    public MoveType type;
    public float speed;
    public int length = 280;
    public int max_parts = 2;
    private int start_offset_z = -20;
    private Transform trans;
    public static Transform car_trans;
    public bool is_manual_index;
    public int index;
    public int move_index;
    public static int[] count_parts = new int[4];
    public bool is_constructor;
    private bool already_copypaste;
    private bool already_moved;
    private Vector3 start_pos;
    private Vector3 new_pos;
    private bool is_first_part;
    public GameObject additional_object;
    public FloatingObject[] floating_objects;
    private bool attach_to_camera;
    private bool is_final_scene;
    public static bool is_final_scene_stopper = false;
    private float final_scene_stopper_pos_z = 1726.6f;
    // Use this for initialization
    void Awake()
    {
        trans = transform;
        start_pos = trans.position;
    }
    void Start()
    {
        // count_parts has four slots, so (int)type must be 0..3, and each piece's Start bumps its
        // type's tally before it takes an index.
        count_parts[(int)type]++;
        if (is_manual_index)
        {
            if (trans.position.z < 0)
            {
                index = 1;
                is_first_part = true;
            }
            else
            {
                index = 2;
            }
        }
        else
        {
            index = count_parts[(int)type];
            if (count_parts[(int)type] == 1)
            {
                is_first_part = true;
            }
        }
        
        Decor();
        if (is_constructor)
        {
            GameObject finish_go = GameObject.Find("finish");
            if (finish_go)
            {
                Finish f = finish_go.GetComponent<Finish>();
                if (f && f.type == FinishType.space_rocket)
                {
                    is_final_scene = true;
                    is_final_scene_stopper = false;
                }
            }
        }
    }

    public static void SetTargetTransform(Transform tr)
    {
        // Also resets every type's tally, so the next set of pieces numbers itself from 1 again.
        count_parts = new int[4];//для мультиплеера перезаписываем статические переменные
        car_trans = tr;
    }

    void Update()
    {
        // After game over the block below stops running, so parenting the sky to the camera keeps
        // it in view.
        if (type == MoveType.skybox && !attach_to_camera && CarController.is_gameover)//попытка заставить небо двигаться когда финиш
        {
            attach_to_camera = true;
            trans.SetParent(Camera.main.transform);
        }
        if (car_trans != null && !CarController.is_gameover)
        {
            new_pos = trans.position;
            if (is_constructor)
            {
                // is_final_scene_stopper is static, so once a skybox reaches the limit, every
                // final-scene constructor piece stops updating z.
                if (!(is_final_scene && is_final_scene_stopper))
                {
                    // Example: speed 0.5, car z 100, index 2, move_index 0, length 280 gives -20 +
                    // 50 + 280 = 310.
                    new_pos.z = start_offset_z + car_trans.position.z * speed + (index - 1 + move_index) * length;
                }
                if (is_final_scene && !is_final_scene_stopper && new_pos.z >= final_scene_stopper_pos_z && type == MoveType.skybox)
                {
                    is_final_scene_stopper = true;
                }
            }
            else
            {
                // Example: start z 1, car z 10, speed 0.5 gives (10 + 1 + 9) * 0.5 = 10.
                new_pos.z = (car_trans.position.z + start_pos.z + 9) * speed;
            }
            trans.position = new_pos;
            if (is_constructor)
            {
                float dist = car_trans.position.z - trans.position.z;
                // Only the first piece spawns copies, all max_parts - 1 of them in one frame,
                // while the tally is below max_parts.
                if (!already_copypaste && is_first_part && count_parts[(int)type] < max_parts)
                {
                    for (int i = 1; i < max_parts; i++)
                    {
                        CreatePart();
                    }
                }
                else if (!already_moved && dist > (length + 20))
                {
                    already_moved = true;
                    MovePart();
                }
                else if (type == MoveType.skybox && !already_moved && dist < -length * (max_parts - 1) + 18)
                {
                    already_moved = true;
                    MovePartBack();
                }
            }
        }
    }

    void CreatePart()
    {
        already_copypaste = true;
        // This puts new_pos at -20 + (index + move_index) * length. The loop calls it repeatedly,
        // so each clone lands one tile further along.
        new_pos.z += length - car_trans.position.z * speed;
        Instantiate(this, new_pos, trans.rotation);
    }

    void MovePart()
    {
        already_moved = true;
        // Raises the tile slot in the z formula by max_parts, so the piece moves past the other
        // copies.
        move_index += max_parts;
        Decor();
        foreach (FloatingObject f in floating_objects)
        {
            f.ResetPosition();
        }

        already_moved = false;
    }

    void MovePartBack()
    {
        already_moved = true;
        move_index -= max_parts;
        already_moved = false;
    }

    void Decor()
    {
        if (additional_object != null)
        {
            // Shows the extra object on every third tile. Example: index 1 and move_index 2 give
            // 3, so it is active.
            additional_object.SetActive((index + move_index) % 3 == 0);
        }
    }
}
