/*
 * Wraps a WWWForm and copies every added field into the shared CServer.Instance.savePostData; the
 * default constructor replaces that shared form first, while new WWWPost(false) keeps the one
 * already there.
 */
using UnityEngine;

public class WWWPost
{
    private WWWForm post;

	public WWWPost()
	{
        post = new WWWForm();
        CServer.Instance.savePostData = new WWWForm();
	}
	
	public WWWPost(bool savePostData)
	{
        post = new WWWForm();
		if (savePostData) {
			CServer.Instance.savePostData = new WWWForm();
		}
	}

    public WWWForm Post
    {
        get
        {
            return post;
        }
    }

    public void AddField(string fieldName, int i)
    {
        post.AddField(fieldName, i);
        CServer.Instance.savePostData.AddField(fieldName, i);
    }

    public void AddField(string fieldName, string value)
    {
        post.AddField(fieldName, value);
        CServer.Instance.savePostData.AddField(fieldName, value);
    }

}
