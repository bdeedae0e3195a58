/*
 * Result of a completed login: the username and a message.
 */
namespace MiriVan.Models
{
	public class LogInCompletedArgs
	{
		public string Username { get; set; }
		public string Message { get; set; }
	}
}
