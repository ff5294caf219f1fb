/*
 * Parses the pipe-separated attribute strings that the config loaders read, turning them into
 * string arrays, int arrays or an int range.
 */
using UnityEngine;

public class ConfigUtil {

	public static string[] SplitToStringArry( string str){

        // A blank or whitespace-only string gives an empty array rather than one empty entry.
        if(str.Trim() == string.Empty)
        {
            return new string[0];
        }

		return str.Split(new char[]{ '|' });

	}

	public static int[] SplitToIntArry(string str){




		if (str.Trim () == string.Empty) {
		
			return new int[0] ;
		}
		var strArr = str.Split(new char[]{ '|' });
		int[] intValue = new int[strArr.Length];

		for(int i=0;i<strArr.Length;i++)
		{
			// A piece that does not parse logs an error and stays 0, so "3|x|5" gives [3, 0, 5].
			if(!int.TryParse(strArr[i],out intValue[i]))
			{
				Debug.LogError(str + " is not int value");
			}
		}

		return intValue;
	}

	/// <summary>
	/// "2|5" gives RangeInt(2, 3), whose end is 5. "4" gives RangeInt(4, 0). Pieces after the
	/// second are ignored, and a piece that is not a number throws.
	/// </summary>
	public static RangeInt SplitToRangeInt(string str){

		string[] strArr = str.Split (new char[]{ '|' });
		int[] intArr = new int[2];

		if (strArr.Length < 2) {
		

			intArr [0] = int.Parse (strArr [0]);
			intArr [1] = intArr [0];
		
		} else {

			intArr [0] = int.Parse (strArr [0]);
			intArr [1] = int.Parse (strArr [1]);

		}

		return new RangeInt(intArr[0] , intArr[1] - intArr[0]);
	}


}
