/*
 * Checks whether a recognised letter's height lies inside a configured band, where a bound of zero
 * or less turns that side of the check off. IsWithinRange is the only entry point, and it fails
 * the letter if either bound rejects it.
 */
using PriraTor.Recognition.Text;

namespace PriraTor.Core.Kfis.Recognition
{
    internal class CharacterHeightAnalyser
    {
	    private readonly int _minimumHeight;
	    private readonly int _maximumHeight;

	    public CharacterHeightAnalyser(int minimum_height, int maximum_height)
	    {
		    _minimumHeight = minimum_height;
		    _maximumHeight = maximum_height;
	    }

		public bool IsWithinRange(RecognitionLetter letter)
	    {
		    if (IsTooSmall(letter) || IsTooBig(letter))
		    {
			    return false;
		    }

		    return true;
	    }

	    private bool IsTooSmall(RecognitionLetter letter)
	    {
		    if (_minimumHeight > 0)
		    {
				return letter.Area.Height < _minimumHeight;
			}

		    return false;
	    }

		private bool IsTooBig(RecognitionLetter letter)
		{
			if (_maximumHeight > 0)
			{
				return letter.Area.Height > _maximumHeight;
			}

			return false;
		}
	}
}
