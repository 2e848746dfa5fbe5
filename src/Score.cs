using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour
{
    public Text textValue;
    /// <summary>
    /// Value never resets between levels unless ResetScore is called; ResetScore does not refresh
    /// the text.
    /// </summary>
    public int _currentValue;

    public int CurrentValue
    {
        get { return _currentValue; }        
    }

    // Start is called before the first frame update
    void Start()
    {
        ScoreUpdate();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ResetScore()
    {
        _currentValue = 0;
    }
    public void RemoveFromScore(int a)
    {
        _currentValue -= a;
        ScoreUpdate();
    }
    public void AddToScore(int a)
    {
        _currentValue += a;
        ScoreUpdate();
    }
    private void ScoreUpdate()
    {
        textValue.text = "Score: " + _currentValue.ToString();
    }
}
