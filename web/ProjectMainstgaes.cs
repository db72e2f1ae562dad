/*
 * Declares an empty class whose constructor does nothing.
 */
using System.Web;
using System.Data.SqlClient;

public class ProjectMainstgaes
	{
	public ProjectMainstgaes()
		{
			
		}
	}
