/*
 * Builds a 3×3×3 grid of cube clones that stands for one falling piece, and shows a random piece
 * shape by turning some of the cubes on. Block_New picks the shape, and Block_Move places the
 * whole grid at an integer offset. Rotate* permutes which cubes are active, while DummyRotate*
 * writes the same permutation into list_dummy without changing any cube. Field calls DummyRotate*,
 * checks GetDummyBlockArray against the board, and only then calls the real Rotate*, so the dummy
 * step must come first.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockSet : MonoBehaviour
{
    /// <summary>
    /// Template cube that is cloned 27 times in Start and then hidden.
    /// </summary>
    public GameObject block2;
    public List<GameObject> list_block;
    /// <summary>
    /// Local offset of each clone, kept in the same order as list_block, as (x, height, depth) in
    /// 0..2.
    /// </summary>
    public List<Vector3> list_basePos;
    /// <summary>
    /// Scratch result of DummyRotateX/DummyRotateY, parallel to list_block; true means the cube
    /// would be active after that rotation.
    /// </summary>
    public List<bool> list_dummy;
    /// <summary>
    /// Colour of the current piece, which Field reads when it copies the piece into the board.
    /// </summary>
    public Color cr;
    
    // Start is called before the first frame update
    void Start()
    {
        //　最初に１度だけ行う生成処理
        list_block = new List<GameObject>();
        list_basePos = new List<Vector3>();

        int n = 0;
        int x, y, z;

        // Index n = z*9 + y*3 + x, but the position is (x, z, y), so z is height and y is depth;
        // for example n=13 is the centre (1,1,1).
        for (z = 0; z < 3; z++)
        {
            for (y = 0; y < 3; y++)
            {
                for (x = 0; x < 3; x++)
                {
                    list_block.Add(Instantiate(block2,
                                              new Vector3(x, z, y),
                                              this.transform.rotation));
                    list_block[n].SetActive(false);
                    list_basePos.Add(new Vector3(x, z, y));
                    n++;
                    list_dummy.Add(false);
                }
            }
        }

        // Hides the template so that only the clones can appear.
        block2.SetActive(false);
        //　個数分のブロックを計算して着色し、画面に表示させる

        Block_New();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public int Block_New()
    {
        Debug.Log("NewBlock");
        int n;

        // The integer overload excludes its upper bound, so a is 0..4.
        int a = Random.Range(0, 5);

        cr = Color.red;
        // Clears the previous piece before one shape is enabled.
        for (n = 0; n < 27; n++)
        {
            list_block[n].SetActive(false);
        }
        switch (a)
        {
            case 0:
                // ○
                // ▲
                // ▲
                // ▲
                list_block[1 * 9 + 1 * 3 + 0].SetActive(true);
                list_block[1 * 9 + 1 * 3 + 1].SetActive(true);
                list_block[1 * 9 + 1 * 3 + 2].SetActive(true);
                list_block[2 * 9 + 1 * 3 + 1].SetActive(true);
                cr = Color.yellow;
                break;
            case 1:
                // ○
                // ◆
                // ▲
                // ▲
                list_block[1 * 9 + 1 * 3 + 0].SetActive(true);
                list_block[1 * 9 + 1 * 3 + 1].SetActive(true);
                list_block[1 * 9 + 1 * 3 + 2].SetActive(true);
                list_block[2 * 9 + 1 * 3 + 2].SetActive(true);
                cr = Color.red;
                break;
            case 2:
                // ○
                // ○●
                // ▲▲
                // ▲▲
                list_block[0 * 9 + 1 * 3 + 1].SetActive(true);
                list_block[0 * 9 + 1 * 3 + 2].SetActive(true);
                list_block[1 * 9 + 1 * 3 + 1].SetActive(true);
                list_block[1 * 9 + 1 * 3 + 2].SetActive(true);
                cr = Color.blue;
                break;
            case 3:
                // Indices 12, 13 and 14 are the row x=0..2 at height 1 and depth 1, which makes a
                // straight line of three.
                list_block[1 * 9 + 1 * 3 + 0].SetActive(true);
                list_block[1 * 9 + 1 * 3 + 1].SetActive(true);
                list_block[1 * 9 + 1 * 3 + 2].SetActive(true);
                cr = Color.cyan;
                break;
            case 4:
                list_block[0 * 9 + 1 * 3 + 1].SetActive(true);
                list_block[0 * 9 + 1 * 3 + 2].SetActive(true);
                list_block[1 * 9 + 1 * 3 + 0].SetActive(true);
                list_block[1 * 9 + 1 * 3 + 1].SetActive(true);
                cr = Color.magenta;
                break;
            case 5:
                break;
        }

        // Colours all 27 cubes, including the hidden ones, so a cube revealed later by a rotation
        // has the piece's colour.
        for (n = 0; n < 27; n++)
        {
            list_block[n].GetComponent<Renderer>().material.color = cr;
        }

        return 1;
    }

    /// <summary>
    /// Moves every cube, active or not, to its base offset plus (mx,my,mz); inactive cubes
    /// therefore keep their place when they are enabled by a rotation.
    /// </summary>
    public void Block_Move(int mx, int my, int mz)
    {
        int n;
        int x, y, z;

        n = 0;
        for (z = 0; z < 3; z++)
        {
            for (y = 0; y < 3; y++)
            {
                for (x = 0; x < 3; x++)
                {
                    list_block[n].transform.position = new Vector3(list_basePos[n].x + mx, list_basePos[n].y + my, list_basePos[n].z + mz);
                    n++;
                }
            }
        }
    }

    /// <summary>
    /// Returns false as soon as any active cube leaves x 0..3, height 0..15 or depth 0..3; a grid
    /// with no active cube returns true.
    /// </summary>
    public bool IsMove(int mx, int my, int mz)
    {
        Debug.Log(mx.ToString() + "," + my.ToString() + "," + mz.ToString());

        for (int i = 0; i < 27; i++)
        {
            if(list_block[i].activeInHierarchy==false)
            {
                continue;
            }
            
            if(list_basePos[i].x + mx < 0 || list_basePos[i].x + mx >3)
            {
                return false;
            }
            if(list_basePos[i].y + my < 0 || list_basePos[i].y + my > 0+15)
            {
                return false;
            }
            if(list_basePos[i].z + mz <0 || list_basePos[i].z + mz >3)
            {
                return false;
            }
        }

        return true;
    }

    public void RotateX()
    {
        //rotate90z

        int n;
        List<bool> list_rotated = new List<bool>();
        for (n = 0; n < 27; n++)
        {
            list_rotated.Add(false);
        }

        // New cube n takes the state of old cube source[n], keeping x and turning the height–depth
        // plane a quarter turn; new (h,d) comes from old (2-d, h), for example n=0 from 18, and
        // the centre 13 stays in place.
        List<int> source = new List<int>() { 18, 19, 20, 9, 10, 11, 0, 1, 2, 21, 22, 23, 12, 13, 14, 3, 4, 5, 24, 25, 26, 15, 16, 17, 6, 7, 8 };

        // All states are read into list_rotated before any is written, because writing in place
        // would read cubes that were already changed.
        for (n = 0; n < 27; n++)
        {
            list_rotated[n] = list_block[source[n]].activeInHierarchy;
        }
        for (n = 0; n < 27; n++)
        {
            list_block[n].SetActive(list_rotated[n]);
        }
    }

    public void DummyRotateX()
    {
        //dummy True=Active

        int n;
        List<bool> list_rotated = new List<bool>();
        for (n = 0; n < 27; n++)
        {
            list_rotated.Add(false);
        }

        // Same permutation as RotateX, so list_dummy predicts exactly what RotateX will produce.
        List<int> source = new List<int>() { 18, 19, 20, 9, 10, 11, 0, 1, 2, 21, 22, 23, 12, 13, 14, 3, 4, 5, 24, 25, 26, 15, 16, 17, 6, 7, 8 };

        for (n = 0; n < 27; n++)
        {
            list_rotated[n] = list_block[source[n]].activeInHierarchy;
        }
        for (n = 0; n < 27; n++)
        {
            list_dummy[n] = list_rotated[n];
        }
    }

    public void RotateY()
    {
        //rotate90x

        int n;
        List<bool> list_rotated = new List<bool>();
        for (n = 0; n < 27; n++)
        {
            list_rotated.Add(false);
        }

        // Keeps the height and turns each horizontal layer; new (d,x) comes from old (x, 2-d), for
        // example n=1 from 5 and n=3 from 1.
        List<int> source = new List<int>() { 2, 5, 8, 1, 4, 7, 0, 3, 6, 11, 14, 17, 10, 13, 16, 9, 12, 15, 20, 23, 26, 19, 22, 25, 18, 21, 24 };

        for (n = 0; n < 27; n++)
        {
            list_rotated[n] = list_block[source[n]].activeInHierarchy;
        }
        for (n = 0; n < 27; n++)
        {
            list_block[n].SetActive(list_rotated[n]);
        }
    }

    public void DummyRotateY()
    {
        //dummy True=Active

        int n;
        List<bool> list_rotated = new List<bool>();
        for (n = 0; n < 27; n++)
        {
            list_rotated.Add(false);
        }

        // Must stay identical to RotateY's table, or the collision test checks a different shape
        // from the one that is applied.
        List<int> source = new List<int>() { 2, 5, 8, 1, 4, 7, 0, 3, 6, 11, 14, 17, 10, 13, 16, 9, 12, 15, 20, 23, 26, 19, 22, 25, 18, 21, 24 };
        for (n = 0; n < 27; n++)
        {
            list_rotated[n] = list_block[source[n]].activeInHierarchy;
        }
        for (n = 0; n < 27; n++)
        {
            list_dummy[n] = list_rotated[n];
        }
    }

    /// <summary>
    /// Gives board cells of the active cubes at the given offset; for example, the line piece at
    /// offset (1,10,2) gives (1,11,3), (2,11,3) and (3,11,3).
    /// </summary>
    public List<Vector3> GetActiveBlockArray(int mx, int my, int mz)
    {
        List<Vector3> list = new List<Vector3>();
        
        Vector3 v3;
        for (int i = 0; i < 27; i++)
        {
            if(list_block[i].activeInHierarchy==false)
            {
                continue;
            }
            v3.x = list_basePos[i].x + mx;
            v3.y = list_basePos[i].y + my;
            v3.z = list_basePos[i].z + mz;
            list.Add(v3);
        }
 
        return list;
    }

    /// <summary>
    /// Like GetActiveBlockArray but reads list_dummy, so it reflects only the last DummyRotate
    /// call.
    /// </summary>
    public List<Vector3> GetDummyBlockArray(int mx, int my, int mz)
    {
        List<Vector3> list = new List<Vector3>();

        Vector3 v3;
        for (int i = 0; i < 27; i++)
        {
            if (list_dummy[i] == false)
            {
                continue;
            }

            v3.x = list_basePos[i].x + mx;
            v3.y = list_basePos[i].y + my;
            v3.z = list_basePos[i].z + mz;
            list.Add(v3);
        }

        return list;
    }
}
