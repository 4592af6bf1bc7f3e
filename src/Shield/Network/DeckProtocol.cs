/*
 * Loads a single deck from the server and saves every deck at once, with both requests sending an
 * access token. GetDeck posts the deck index. On success it replaces each returned character in
 * the account inventory, marks the deck as main if the server says so, and stores the character
 * list as that party slot before calling back. SaveAllDeck posts the main deck index and a
 * caller-built decks string. It invokes the callback on both success and error, after HandleError
 * on the error path.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using Shield;

namespace Shield.Network
{
    public class DeckProtocol : BaseProtocol
    {
        private static class Protocol
        {
            public const string getDeck = "/plugin/logicServer/deck/getDeck";
            public const string saveAllDeck = "/plugin/logicServer/deck/saveAllDeck";
        }

        public void GetDeck(int index, Action<CResponse> callback)
        {
	        CResponse myResponse = new CResponse();
	        WWWPost wwwPost = new WWWPost();
            Dictionary<string, string> reqhead = new Dictionary<string, string>();
            
            wwwPost.AddField("deckIndex", index);
            
	        base.CompleteRequest(reqhead, wwwPost.Post, useAccessToken: true);
	        
	        GetResponse(
	            Protocol.getDeck,
	            reqhead, 
	            wwwPost.Post, 
	            myResponse, 
	            (r)=>
				{
	                if (!r.isError)
		            {
                        bool isMainDeck = false;
                        
                        // isMainDeck and characters both come from the first result element. No
                        // try block surrounds these reads, so if either value has an unexpected
                        // shape the exception leaves the handler and the callback is skipped.
                        isMainDeck = (bool)(r.json.FirstArrayData("result"))["isMainDeck"];

                        JsonData result = (r.json.FirstArrayData("result")) ["characters"];
						// The array keeps the server's order, so slot i of the saved party holds
						// characters[i].
						CharacterInventoryItem[] list = new CharacterInventoryItem[result.Count];
						for (int i=0; i <result.Count; i++)
						{
							JsonData data = result[i];

							CharacterInventoryItem item = JsonMapper.ToObject<CharacterInventoryItem>(data.ToJson());
							list[i] = item;
							// Each deck member's inventory entry is replaced with the server's
							// copy before the party is saved.
							AccountManager.Instance.Account.inventory.ReplaceCharacter(item);
						}
						
                        // The main deck flag is applied before SaveParty stores the list under the
                        // same index.
                        if(isMainDeck) {
							AccountManager.Instance.Account.party.SetMainDeck(index);
						}
						AccountManager.Instance.Account.party.SaveParty(index, list);
						callback(r);
		            }
	             	else
		            {
		            	DeckProtocol.HandleError(r.errors);
		            }
				}
			);
        }

		/// <summary>
		/// decks is posted exactly as given, so the caller must pass it already in the form the
		/// server expects.
		/// </summary>
		public void SaveAllDeck(int mainDeckIndex, string decks, Action<CResponse> callback)
		{
			CResponse myResponse = new CResponse();
			WWWPost wwwPost = new WWWPost();
			Dictionary<string, string> reqhead = new Dictionary<string, string>();
			
			wwwPost.AddField("mainDeckIndex", mainDeckIndex);
			wwwPost.AddField("decks", decks);
			
			base.CompleteRequest(reqhead, wwwPost.Post, useAccessToken: true);
			
			GetResponse(
				Protocol.saveAllDeck,
				reqhead, 
				wwwPost.Post, 
				myResponse, 
				(r)=>
				{
					// A successful save changes no local state.
					if (!r.isError)
					{
					}
					else
					{
						DeckProtocol.HandleError(r.errors);
					}
					// This runs for both branches, so callers must check r.isError themselves.
					callback(r);
				}
				);
		}
    }
}
