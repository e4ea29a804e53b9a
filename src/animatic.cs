/*
 * Plays an animatic when the scene starts: the music and the animator's start trigger begin
 * together, then after fourteen seconds control returns to MainManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Animatic : MonoBehaviour
{
    public AudioSource _music;
    public AudioClip _clip;
    public Animator _animator;

    void Start()
    {
        StartAnimation();    
    }

    public void StartAnimation()
    {
        Debug.Log("start animation");
        _music.PlayOneShot(_clip);
        _animator.SetTrigger("start");
        // The coroutine is not stored, so nothing here can cancel the delayed EndAnimation call.
        StartCoroutine(Animation());
    }

    IEnumerator Animation()
    {
        // à est censé durer 14 secs
        yield return new WaitForSeconds(14);
        EndAnimation();
    }

    public void EndAnimation()
    {
        Debug.Log("end animaton");
        MainManager.instance.EndAnimatic();
    }
}
