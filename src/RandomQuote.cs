/*
 * Shows a quote in this object's TextMesh with %YEAR and %LASTYEAR filled from the
 * GameController's visible year. Start shows the first quote, Next steps through the quotes in
 * order, and Random picks a different one.
 */
using UnityEngine;

public class RandomQuote : MonoBehaviour
{
    private int currentQuoteIndex = -1;
    private string[] quotes = new string[]
    {
        "The <color=lime>more</color> friends you\nhave, the <color=orange>worse</color> it is",
        "<color=lime>ANOTHER</color> year?\nI have to do it <color=orange>again</color>?",
        "1st Rule of <color=lime>%YEAR</color>:\nNever talk about <color=orange>%LASTYEAR</color>",
        "My new year's\n<color=lime>resolution</color> is <color=orange>320x200</color>",
        "No <color=lime>Expectations</color>\nNo <color=orange>Disappointments</color>",
        "A <color=lime>whole year</color> & I'm not\nyet a <color=orange>better person</color>?!",
        "I made no <color=lime>resolutions</color>\nfor the <color=orange>New Year</color>",
        "Resolution:\nMore <color=lime>time</color> on <color=orange>treadmill</color>",
        "Can't <color=lime>wait</color> to\n<color=orange>waste</color> another year!"
    };

    private TextMesh _textMesh;
    private GameController _gameController;
	
	// Use this for initialization
	void Start ()
	{
	    _textMesh = GetComponent<TextMesh>();
	    // The GameController is found by tag and is needed by every SetQuote call.
	    _gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

	    // Replace in SetQuote returns new strings, so the array entries keep their placeholders
	    // for later use.
	    var quote = (string) quotes[0].Clone();
	    SetQuote(quote);
	    currentQuoteIndex = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void Next()
	{
	    // Wraps to the start. Example: index 8 of 9 quotes gives 0.
	    int nextIndex = (currentQuoteIndex + 1) % quotes.Length;
	    var quote = (string) quotes[nextIndex].Clone();
	    SetQuote(quote);
	    currentQuoteIndex = nextIndex;
	}

	public void Random()
	{
	    // In visible year 1971, index 2 is forced; that quote is the one that uses both year
	    // placeholders.
	    if (_gameController.GetVisibleYear() == 1971)
	    {
	        currentQuoteIndex = 2;
	    }
	    else
	    {
	        // Redraws until the index differs from the current one, so the same quote never shows
	        // twice in a row. This needs at least two quotes.
	        int nextQuoteIndex;
	        do
	        {
	            nextQuoteIndex = UnityEngine.Random.Range(0, quotes.Length);
	        } while (nextQuoteIndex == currentQuoteIndex);
	        currentQuoteIndex = nextQuoteIndex;
	    }

	    var quote = (string) quotes[currentQuoteIndex].Clone();
	    SetQuote(quote);
	    
	}

	void SetQuote(string quote)
	{
	    int year = _gameController.GetVisibleYear();
	    // Example: year 2018 gives 2017, while 1971 gives 2038.
	    int lastYear = year == 1971 ? 2038 : year - 1;

	    // "%LASTYEAR" does not contain "%YEAR", so replacing %YEAR first leaves it intact.
	    quote = quote.Replace("%YEAR", year.ToString());
	    quote = quote.Replace("%LASTYEAR", lastYear.ToString());
	    
	    _textMesh.text = quote;
	}
}
