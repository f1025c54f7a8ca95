using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the example's scenes, works them through the scripts' public methods as the
/// buttons and the game's other scripts would, runs the frames and checks what the player would
/// see and hear.
/// </summary>
public abstract class SceneTest
{
    protected readonly StringWriter log = new StringWriter();

    protected SceneTest()
    {
        PlayerPrefs.DeleteAll();
        GameManager.isBuddy = false;
        Engine.Trace = log;
    }

    protected static GameObject Find(string name) => Engine.Find(name);
    protected static T Get<T>(string name) where T : Component => Engine.Find(name).GetComponent<T>();
    protected static string Text(string name) => Get<TextMeshProUGUI>(name).text;
    protected static void Move(string name, float x, float y, float z) => Find(name).transform.position = new Vector3(x, y, z);
    protected bool Saw(string line) => log.ToString().Contains(line);
    protected int Count(string line) => log.ToString().Split('\n').Count(l => l.Contains(line));
}
