/*
 * Hides its object at Start and reactivates it after _seconds using Task.Delay, which does not
 * stop while the object is inactive.
 */
using System.Threading.Tasks;
using UnityEngine;

public class EnableAfterSeconds : MonoBehaviour
{
    [SerializeField]private float _seconds = 60;
    
    void Start()
    {
        EnableAfterAsync(_seconds);
        gameObject.SetActive(false);
    }
    
    private async void EnableAfterAsync(float seconds)
    {
        await Task.Delay((int)(seconds*1000f));
        this.gameObject.SetActive(true);
    }
}
