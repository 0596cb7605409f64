using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class Field : MonoBehaviour
{
    public GameObject block;
    public List<GameObject> list_block;
    public BlockSet blockSet;
    public GameObject scoreObject;
    public GameObject bombObject;
    public AudioClip sndRotate;
    public AudioClip sndPut;
    public AudioClip sndErase;
    public AudioClip sndBomb;

    private const int FIELD_X = 5;
    private const int FIELD_Y = 10;
    private const int FIELD_Z = 5;

    private bool keyW;
    private bool keyA;
    private bool keyS;
    private bool keyD;
    private bool keyE;
    private bool keyQ;
    private bool keyB;
    private bool keySpace;

    private Vector3 bpos;
    private BlockSet bs;
    private int score;
    private int bomb;
    private AudioSource audioSource;

    private Camera cam;
    private GameObject camobj;

    // Start is called before the first frame update
    void Start()
    {
        bpos.x = 1;
        bpos.y = FIELD_Y;
        bpos.z = 1;
        score = 0;
        bomb= 3;
        block.SetActive(false);
        audioSource = GetComponent<AudioSource>();

        camobj = GameObject.Find("Main Camera");
        cam = camobj.GetComponent<Camera>();

        int n;
        int x, y, z;

        n = 0;
        for (y = 0; y < FIELD_Y; y++)
        {
            for (z = 0; z < FIELD_Z; z++)
            {
                for (x = 0; x < FIELD_X; x++)
                {
                    n = PosToOrder(x, y, z);
                    if (n == -1)
                    {
                        Debug.Log("PosToOrder Error!");
                        return;
                    }
                    list_block.Add(Instantiate(block, new Vector3(x, y, z), this.transform.rotation));
                    list_block[n].SetActive(false);
                    n++;
                }
            }
        }

        bs = Instantiate(blockSet, new Vector3(5, 10, 1), this.transform.rotation);

        InvokeRepeating("TimeEvent",1,2);// 2秒毎にTimeEventの関数を繰り返し実行
    }

    private void TimeEvent()
    {
        bpos.y--;
        if (IsMove((int)bpos.x, (int)bpos.y, (int)bpos.z) == true)
        {
            bs.Block_Move((int)bpos.x, (int)bpos.y, (int)bpos.z);
        }
        else
        {
            bpos.y++;

            List<Vector3> list = bs.GetActiveBlockArray((int)bpos.x, (int)bpos.y, (int)bpos.z);

            for (int i = 0; i < list.Count; i++)
            {

                int n = PosToOrder((int)list[i].x, (int)list[i].y, (int)list[i].z);

                if (n == -1)
                {
                    //非表示（ゲームオーバー？）

                    for (int j = 0; j < FIELD_Y; j++)
                    {
                        RemoveStep(0);
                    }

                    score = 0;
                    bomb = 3;
                    continue;
                }
                {
                    list_block[n].SetActive(true);
                    list_block[n].GetComponent<Renderer>().material.color = bs.cr;
                    audioSource.PlayOneShot(sndPut);
                }
            }


            //　全段を調べ、揃っている段を消す＆以上にする

            int cnt = 0;
            for (int i = 0; i < FIELD_Y; i++)
            {
                if (IsFilledStep(i) == true)
                {
                    RemoveStep(i);
                    i--;
                    cnt++;
                }
            }
            if (cnt > 0)
            {
                score = score + cnt * cnt * 1000;
                bomb = bomb + (cnt - 1);
                audioSource.PlayOneShot(sndErase);
            }

            bpos.y = FIELD_Y;
            bpos.x = 1;
            bpos.z = 2;
            bs.Block_Move((int)bpos.x, (int)bpos.y, (int)bpos.z);

            bs.Block_New();
        }
        UpdateUI();
    }

    private void UpdateUI()
    {
        Text s = scoreObject.GetComponent<Text>();
        Text b = bombObject.GetComponent<Text>();
        s.text = "score:" + score;
        b.text = "bomb:" + bomb;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 prevPos = bpos;

        if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
        {
            if (keyW == false)
            {
                float y = cam.transform.localRotation.eulerAngles.y;
                if (y <= 45||y>=315)
                {
                    bpos.z += 1;
                }
                else if (y <= 315 && y >= 225)
                {
                    bpos.x -= 1;
                }
                else if (y <= 225 && y >= 135)
                {
                    bpos.z -= 1;
                }
                else if (y <= 135 && y >= 45)
                {
                    bpos.x += 1;
                }
                if (IsMove((int)bpos.x, (int)bpos.y, (int)bpos.z) == true)
                {
                    bs.Block_Move((int)bpos.x, (int)bpos.y, (int)bpos.z);
                }
                else
                {
                    bpos = prevPos;
                }
            }
            keyW = true;
        }
        else
        {
            keyW = false;
        }

        if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
        {
            if (keyS == false)
            {
                float y = cam.transform.localRotation.eulerAngles.y;
                if (y <= 45 || y >= 315)
                {
                    bpos.z -= 1;
                }
                else if (y <= 315 && y >= 225)
                {
                    bpos.x += 1;
                }
                else if (y <= 225 && y >= 135)
                {
                    bpos.z += 1;
                }
                else if (y <= 135 && y >= 45)
                {
                    bpos.x -= 1;
                }
                if (IsMove((int)bpos.x, (int)bpos.y, (int)bpos.z) == true)
                {
                    bs.Block_Move((int)bpos.x, (int)bpos.y, (int)bpos.z);
                }
                else
                {
                    bpos = prevPos;
                }
            }
            keyS = true;
        }
        else
        {
            keyS = false;
        }

        if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
        {
            if (keyA == false)
            {
                float y = cam.transform.localRotation.eulerAngles.y;
                if (y <= 45 || y >= 315)
                {
                    bpos.x -= 1;
                }
                else if (y <= 315 && y >= 225)
                {
                    bpos.z -= 1;
                }
                else if (y <= 225 && y >= 135)
                {
                    bpos.x += 1;
                }
                else if (y <= 135 && y >= 45)
                {
                    bpos.z += 1;
                }
                if (IsMove((int)bpos.x, (int)bpos.y, (int)bpos.z) == true)
                {
                    bs.Block_Move((int)bpos.x, (int)bpos.y, (int)bpos.z);
                }
                else
                {
                    bpos = prevPos;
                }
            }
            keyA = true;
        }
        else
        {
            keyA = false;
        }

        if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
        {
            if (keyD == false)
            {
                float y = cam.transform.localRotation.eulerAngles.y;
                if (y <= 45 || y >= 315)
                {
                    bpos.x += 1;
                }
                else if (y <= 315 && y >= 225)
                {
                    bpos.z += 1;
                }
                else if (y <= 225 && y >= 135)
                {
                    bpos.x -= 1;
                }
                else if (y <= 135 && y >= 45)
                {
                    bpos.z -= 1;
                }
                if (IsMove((int)bpos.x, (int)bpos.y, (int)bpos.z) == true)
                {
                    bs.Block_Move((int)bpos.x, (int)bpos.y, (int)bpos.z);
                }
                else
                {
                    bpos = prevPos;
                }
            }
            keyD = true;
        }
        else
        {
            keyD = false;
        }

        if (Input.GetKey(KeyCode.E) )
        {
            if (keyE == false)
            {
                bs.DummyRotateY();
                if (IsDummyMove((int)bpos.x, (int)bpos.y, (int)bpos.z))
                {
                    bs.RotateY();
                    audioSource.PlayOneShot(sndRotate);
                }
            }
            keyE = true;
        }
        else
        {
            keyE = false;
        }

        if (Input.GetKey(KeyCode.Q))
        {
            if (keyQ == false)
            {
                bs.DummyRotateX();
                if (IsDummyMove((int)bpos.x, (int)bpos.y, (int)bpos.z))
                {
                    bs.RotateX();
                    audioSource.PlayOneShot(sndRotate);
                }
            }
            keyQ = true;
        }
        else
        {
            keyQ = false;
        }

        if (Input.GetKey(KeyCode.B))
        {
            if (keyB == false)
            {
                if(bomb>0)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        RemoveStep(0);

                    }
                    bomb--;
                    audioSource.PlayOneShot(sndBomb);
                    UpdateUI();
                }
            }
            keyB = true;
        }
        else
        {
            keyB = false;
        }

        if (Input.GetKey(KeyCode.Space))
        {
            if (keySpace == false)
            {
                TimeEvent();
            }
            keySpace = true;
        }
        else
        {
            keySpace = false;
        }

        //ESCkey
        if (Input.GetKey(KeyCode.Escape))
        {
            #if UNITY_EDITOR
            EditorApplication.isPlaying = false;
            #endif
        }
    }

    private int PosToOrder(int x, int y, int z)
    {
        // 座標コードの変換
        int n =0;

        if (x >= FIELD_X || y >= FIELD_Y || z >= FIELD_Z)
        {
            return (-1);
        }
        n = n + x;
        n = n + z * FIELD_X;
        n = n + y * FIELD_X * FIELD_Z;

        return n;
    }

    public bool IsMove(int mx, int my, int mz)
    {
        List<Vector3> list = bs.GetActiveBlockArray(mx, my, mz);

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].x < 0 || list[i].x >= FIELD_X)
            {
                return false;
            }
            if (list[i].y < 0 || list[i].y >= FIELD_Y + 5)
            {
                return false;
            }
            if (list[i].z < 0 || list[i].z >= FIELD_Z)
            {
                return false;
            }

            int n = PosToOrder((int)list[i].x, (int)list[i].y, (int)list[i].z);

            if (n == -1)
            {
                continue;
            }

            if (list_block[n].activeInHierarchy == true)
            {
                return false;
            }
        }

        return true;
    }

    public bool IsDummyMove(int mx, int my, int mz)
    {
        List<Vector3> list = bs.GetDummyBlockArray(mx, my, mz);

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].x < 0 || list[i].x >= FIELD_X)
            {
                return false;
            }
            if (list[i].y < 0 || list[i].y >= FIELD_Y + 5)
            {
                return false;
            }
            if (list[i].z < 0 || list[i].z >= FIELD_Z)
            {
                return false;
            }

            int n = PosToOrder((int)list[i].x, (int)list[i].y, (int)list[i].z);

            if (n == -1)
            {
                continue;
            }

            if (list_block[n].activeInHierarchy == true)
            {
                return false;
            }
        }

        return true;
    }

    public bool IsFilledStep(int y)
    {
        for (int z = 0; z < FIELD_Z; z++)
        {
            for (int x = 0; x < FIELD_X; x++)
            {
                int n = PosToOrder(x, y, z);
                if (list_block[n].activeInHierarchy == false)
                {
                    //一つでも空なら完成していない！
                    return false;
                }
            }
        }

        return true;
    }

    public bool RemoveStep(int y)
    {
        int x, z, n1, n2;

        for (int i = y; i < FIELD_Y - 1; i++)
        {
            for (z = 0; z < FIELD_Z; z++)
            {
                for (x = 0; x < FIELD_X; x++)
                {
                    n1 = PosToOrder(x, i, z);
                    n2 = PosToOrder(x, i + 1, z);
                    list_block[n1].SetActive(list_block[n2].activeInHierarchy);
                    list_block[n1].GetComponent<Renderer>().material.color = list_block[n2].GetComponent<Renderer>().material.color;
                }
            }
        }

        for (x = 0; x < FIELD_X; x++)
        {
            for (z = 0; z < FIELD_Z; z++)
            {
                n1 = PosToOrder(x, FIELD_Y - 1, z);
                list_block[n1].SetActive(false);
            }
        }

        return true;
    }
   

}
