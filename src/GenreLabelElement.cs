using UnityEngine;

public class GenreLabelElement : HeaderElement 
{
	private Data data;

	public override void SetData(object headerElementData)
	{
		data = headerElementData as Data;
		
		if(data.genre == null)
		{
			GetComponent<UILabel>().text = string.Empty;
		}
		else
		{
			// Normalises " | " to "|" so both separator styles split the same way.
			string genre = data.genre.Replace(" | ","|");
			string[] splitGenres = genre.Split('|');
			
			string finalGenreString = string.Empty;
			
			// if there isn't more then 1 genre, then don't try to break them up into two rows
			if(splitGenres.Length < 2)
			{
				finalGenreString = data.genre;
			}
			else
			{
				// break the genres into two rows
				for(int i = Mathf.Max(0,splitGenres.Length-2); i < splitGenres.Length; i++)
				{
					finalGenreString += splitGenres[i];
					if(i < splitGenres.Length-1) finalGenreString += "\n";
				}
			}
			
			GetComponent<UILabel>().text = finalGenreString;
		}
	}
	
	public class Data 
	{
		public string genre;
	}
}
