/*
 * Loads a scene by build index and ignores later calls once a load has started.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
    private bool loading;

    public void LoadScene(int index)
    {
        if (loading) return;
        SceneManager.LoadScene(index);
        loading = true;
    }
}
