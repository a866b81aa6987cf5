/*
 * Field-only shapes for login responses: a status message and code plus one or many user-id and
 * auth-token records.
 */
namespace RotorData
{
	public class FbLogin_Data
	{
		public Status status;
		public Data data;
	}

	// for non-facebook return
	public class Login_Data
	{
		public Status status;
		public Data[] data;
	}

    public class Status {
		public string message;
		public int code;
    }

    public class Data {
        public long users_id;
        public string authToken;
    }
}
