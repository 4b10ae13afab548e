/*
 * When an object tagged Player enters this coin's trigger, the coin plays its pickup sound, adds
 * coinValue to ScoreManager, shows a "+value" popup and then destroys itself.
 */
using System;
using TMPro;
using UnityEngine;

public class Coin : MonoBehaviour
{ 
    [SerializeField] private int coinValue;
    [SerializeField] private AudioClip coinAudio;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag=="Player")
        {
            ManagerSound.Instance.PlayAudioSFX(coinAudio);
            ScoreManager.Instance.AddCoins(coinValue);
            ValuePopUp (coinValue);
            Destroy(gameObject);
            
        }
    }
     protected void ValuePopUp (int value)
    {
        // The popup appears at the coin's position, turns yellow, gets an upward push with a small
        // random sideways drift, and is removed after 0.6 seconds.
        GameObject popUP = Instantiate(HudManager.Instance.damegePopUp, gameObject.transform.position, Quaternion.identity);
        popUP.GetComponentInChildren<TextMeshProUGUI>().color=Color.yellow;
        popUP.GetComponent<Rigidbody2D>().AddForce(new Vector2 (UnityEngine.Random.Range(-0.5f,0.5f),1), ForceMode2D.Impulse);
        popUP.GetComponentInChildren<TextMeshProUGUI>().text = "+"+value.ToString();
        Destroy(popUP, 0.6f);
    }

}
