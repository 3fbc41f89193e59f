/*
 * Loads the scene named InitScene as soon as this object starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FirstInitScene : MonoBehaviour
{
    private void Start()
    {
        SceneManager.LoadScene("InitScene");
    }
}
