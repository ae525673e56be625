/*
 * Counts the props that land in one stage's box and decides whether the player may pass. Each prop
 * trigger adds to the local count and to GameManager's Score. When the player enters, it stops and
 * registers this counter for revives. Two seconds later, CheckForScore either completes the stage
 * or calls GameOver. OpenGates is the revive path: it forces the target score and reruns the same
 * check.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScoreCounter : MonoBehaviour
{
    public int scoreNeeded = 20;
    public Animator boxAnim;
    public Animator gateAnim;
    public ParticleSystem propDestroyEffect;
    public string[] stageCompletePhrases;

    public TextMeshProUGUI scoreText;
    public GameObject confetti;

    private List<GameObject> props = new List<GameObject>();
    private int localScore = 0;
    private Player myPlayer;

    private void Awake()
    {
       
        scoreText.text = localScore + "/" + scoreNeeded;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // GetComponentInParent finds the Player even when the collider belongs to a child
            // object.
            myPlayer = other.GetComponentInParent<Player>();
            myPlayer.Stop();

            StartCoroutine(CheckForScore());
            // GameManager keeps this counter so that a later revive can call OpenGates on it.
            Singleton<GameManager>.Instance.lastCounter = this;
        }

        else if (other.tag == "Prop")
        {
            // A prop that leaves the trigger and enters again is added and counted again.
            props.Add(other.gameObject);
            Singleton<SoundManager>.Instance.PropHit();
            localScore++;
            scoreText.text = localScore + "/" + scoreNeeded;
            Singleton<GameManager>.Instance.Score++;
        }
    }

    IEnumerator CheckForScore()
    {
        // The two-second wait gives props that are still falling time to land before the count is
        // compared.
        yield return new WaitForSeconds(2);

        if (localScore >= scoreNeeded)
        {
            Singleton<GameManager>.Instance.StageCompleted();

            foreach (GameObject prop in props)
            {
                Instantiate(propDestroyEffect, prop.transform.position, Quaternion.identity);
                Destroy(prop);
            }

            yield return new WaitForSeconds(1f);

            boxAnim.SetTrigger("Close");
            // Random.Range with integers excludes the upper bound, so any phrase can be picked,
            // but the array must not be empty.
            UIMessages.instance.ShowMessage(stageCompletePhrases[Random.Range(0, stageCompletePhrases.Length)]);
            yield return new WaitForSeconds(1f);

            gateAnim.SetTrigger("Open");

            yield return new WaitForSeconds(0.75f);

            Singleton<SoundManager>.Instance.Confetti();
            confetti.SetActive(true);
            // The player only moves on after the gate animation has had time to open.
            myPlayer.Move();

        }
        else
        {
            Singleton<GameManager>.Instance.GameOver();
        }
    }
    public void OpenGates() 
    {
        // The props kept from the failed attempt are still in the list, so the success path
        // destroys them too.
        localScore = scoreNeeded;
        scoreText.text = localScore + "/" + scoreNeeded;
        StartCoroutine(CheckForScore());
    }
}
