/*
 * Plays an illustrated intro: one sprite per page, each fading in, typing its text, holding for
 * reading and fading out, then loading nextScene after the last page. Update derives all of this
 * from the time since the page started, and a click moves that start back to skip ahead. Text
 * comes from the English or Russian array by the current language and is drawn by Intro_Text.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Intro : MonoBehaviour {

    public Intro_Text IntroTextScript;
    public string[] Intro_Text_En;
    public string[] Intro_Text_Ru;
    private string[] Intro_Text;
    public Sprite[] Intro_Img; 
    public string nextScene;

    private float time_counter;
    private float time_start;
    private int page_counter;

    private float  PageLenght = 12;
    public float TextSpeed = 10;
    public float FadeTime = 2;
    public float TimeToReadText = 5;
    private float transparency;

    static Dictionary<String, int> ws; 

    // Use this for initialization
    void Start() {
        time_start = Time.time;

        GetComponent<SpriteRenderer>().sprite = Intro_Img[page_counter];

        // Russian reads its own text; every other language reads the English one.
        switch (ClerkGame.GetCurrentLanguage())
        {
            default: Intro_Text = Intro_Text_En; break;
            case "ru": Intro_Text = Intro_Text_Ru; break;
        }

    }

    void OnMouseDown()
    {
        // A click during typing jumps to where the text is fully typed at full opacity; a later
        // click jumps to the page end, so the next Update advances.
        if (time_counter < (PageLenght - FadeTime - TimeToReadText))
        {
            time_start = Time.time - (PageLenght - FadeTime - TimeToReadText);
            transparency = 1;
        }
        else
        {
            time_start = Time.time - PageLenght;
        }
    }

    // Update is called once per frame
    void Update() {

        time_counter = Time.time - time_start;

        // Typing time plus reading time plus both fades; 100 characters at TextSpeed 10 give 10 +
        // 5 + 2*2 = 19 s.
        PageLenght = Intro_Text[page_counter].Length / TextSpeed + TimeToReadText + FadeTime * 2;

        if (time_counter <= FadeTime) transparency = time_counter / FadeTime;


        if (time_counter >= (PageLenght - FadeTime)) transparency = (PageLenght - time_counter) / FadeTime;

        // The untyped remainder sits inside a transparent color tag, so the full text is laid out
        // from the start and lines do not rewrap as letters appear.
        if (time_counter * TextSpeed >= Intro_Text[page_counter].Length) IntroTextScript.text = Intro_Text[page_counter];
        else IntroTextScript.text = Intro_Text[page_counter].Substring(0, Mathf.RoundToInt(TextSpeed * time_counter)) + "<color=#00000000>" + Intro_Text[page_counter].Substring(Mathf.RoundToInt(TextSpeed * time_counter), Intro_Text[page_counter].Length - Mathf.RoundToInt(TextSpeed * time_counter)) + "</color>";

        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, transparency);

        IntroTextScript.style.normal.textColor = new Color(0.85f, 0.75f, 0.53f, transparency);

        if (time_counter > PageLenght)
        {
            if (page_counter < Intro_Img.Length - 1)
            {
                time_start = Time.time;
                page_counter++;
                GetComponent<SpriteRenderer>().sprite = Intro_Img[page_counter];
            }
            else Application.LoadLevel(nextScene);

        }
    }
}
