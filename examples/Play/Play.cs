/*
 * Builds the scene by hand and plays it from standard input. Scene enters play mode, then makes a
 * camera, the Block and BlockSet prefabs (taken back out of the scene list), the score and bomb
 * Text objects, and the Field object wired to them and to four named clips. Main turns each word
 * that names a KeyCode into a held key, reports the rest, and stops at end of input or once
 * isPlaying is false. It then draws the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEditor;

// Plays Pro4 as the Unity editor played its scene: each line typed is one frame, with the keys named on it held.
public static class Play
{
    public static Field Scene()
    {
        // This call must come first, because it clears the scene list and would drop any object
        // made before it.
        PlayerLoop.EnterPlayMode();
        new GameObject("Main Camera").AddComponent<Camera>();

        GameObject block = new GameObject("Block");
        block.AddComponent<Renderer>();
        block.AddComponent<Block>();
        GameObject blockSet = new GameObject("BlockSet");
        blockSet.AddComponent<BlockSet>().block2 = block;
        // prefab assets stay out of the scene
        PlayerLoop.scene.Remove(block);
        PlayerLoop.scene.Remove(blockSet);

        GameObject score = new GameObject("Score");
        score.AddComponent<Text>().text = "score:0";
        GameObject bomb = new GameObject("Bomb");
        bomb.AddComponent<Text>().text = "bomb:3";

        GameObject fieldObject = new GameObject("Field");
        fieldObject.AddComponent<AudioSource>();
        Field field = fieldObject.AddComponent<Field>();
        field.block = block;
        field.blockSet = blockSet.GetComponent<BlockSet>();
        field.scoreObject = score;
        field.bombObject = bomb;
        // The stub AudioSource prints these names as lines such as "sound: rotate", which the
        // tests search for.
        field.sndRotate = new AudioClip { name = "rotate" };
        field.sndPut = new AudioClip { name = "put" };
        field.sndErase = new AudioClip { name = "erase" };
        field.sndBomb = new AudioClip { name = "bomb" };
        return field;
    }

    public static void Main()
    {
        Scene();
        string line;
        while (EditorApplication.isPlaying && (line = Console.ReadLine()) != null)
        {
            List<KeyCode> keys = new List<KeyCode>();
            foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                // The name match is case-sensitive, so "space" or a number is reported as unknown.
                // An empty line runs a frame with no key held.
                if (Enum.IsDefined(typeof(KeyCode), word))
                {
                    keys.Add(Enum.Parse<KeyCode>(word));
                }
                else
                {
                    Console.WriteLine("unknown key: " + word);
                }
            }
            PlayerLoop.Frame(keys.ToArray());
        }
        PlayerLoop.Draw();
    }
}
