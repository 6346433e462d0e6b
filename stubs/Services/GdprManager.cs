// Stand-in for the publisher's consent module (GdprManager): no IP look-up; the player's answer is kept in a file.
using System.IO;
using UnityEngine;

public class GdprManager
{
    public static GdprManager Instance { get; } = new GdprManager();

    public bool isGdprIpChecking = false;
    public bool isNoCountryCode = false;
    // Due until the player agrees or disagrees.
    public bool isGdprPopOn = true;
    public bool isGDPROptionBtnOn = true;

    private static string AnswerPath
    {
        get { return Path.Combine(Application.persistentDataPath, "gdpr_answer.txt"); }
    }

    public void checkGdprOn()
    {
        isGdprPopOn = !File.Exists(AnswerPath);
    }

    public void setAgree()
    {
        SaveAnswer("agree");
    }

    public void setDisAgree()
    {
        SaveAnswer("disagree");
    }

    public void goDetailView()
    {
        Debug.Log("GdprManager: open the privacy policy page");
    }

    private void SaveAnswer(string answer)
    {
        File.WriteAllText(AnswerPath, answer);
        isGdprPopOn = false;
    }
}
