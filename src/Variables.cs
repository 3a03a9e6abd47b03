/*
 * Gives the temp folder path as SE376\Temp under the user's Personal folder.
 */
using System;
using System.IO;

namespace SE376
{
	public static class Variables
	{
		public static string TempPath
		{
			get
			{
				// Only builds the path on each read and never creates the folder.
				return Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.Personal ), "SE376", "Temp" );
			}
		}
	}
}
