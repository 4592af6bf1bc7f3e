/*
 * Drives the raid boss flow against the logic server: listing and fetching raid bosses, starting
 * and ending a raid mission, asking for help and claiming participant rewards. StartRaidMission
 * stores its parsed reply in the public raidMission field, and EndRaidMission reads that field
 * when the reported damage is zero, so a mission has to be started through the same instance
 * before it is ended. Results go into the shared account from AccountManager.Instance, such as BP
 * and the Raidboss collection. StartRaidMission is the only method here that also calls back on
 * error.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Shield.Network
{
    public class RaidbossProtocol : BaseProtocol
    {
        private static class Protocol
        {
            /**
            * startRaidMission : 레이드 시작 및 레이드보스의 체력을 조회
            */
            public const string startRaidMission = "/plugin/logicServer/raidboss/startRaidMission";
            /**
            * endRaidMission : 유저가 입힌 데미지를 보고하고 레이드 종료
            */
            public const string endRaidMission = "/plugin/logicServer/raidboss/endRaidMission";
            /**
            * getRaidbossList : 참여중인 각 캠페인 별 레이드보스의 정보를 조회
            */
            public const string getRaidbossList = "/plugin/logicServer/raidboss/getRaidbossList";
            /**
            * requestForHelp : 레이드 도움 요청을 보냄
            */
            public const string requestForHelp = "/plugin/logicServer/raidboss/requestForHelp";
            /**
            * receiveParticipantReward : 보상 수령
            */
            public const string receiveParticipantReward = "/plugin/logicServer/raidboss/receiveParticipantReward";
            /**
            * getRaidboss : 하나의 레이드보스 참여 정보를 조회
            */
            public const string getRaidboss = "/plugin/logicServer/raidboss/getRaidboss";
        }

        /// <summary>
        /// Last successfully started mission, replaced on each StartRaidMission success and read by
        /// EndRaidMission's zero-damage branch.
        /// </summary>
        public CStartRaidMission raidMission;
        /// <summary>
        /// Last ended mission, set on both success branches of EndRaidMission; in the zero-damage
        /// case the callback gets only the plain response, so the result is read from here.
        /// </summary>
        public CEndRaidMission endRaidMission;

        public RaidbossProtocol()
        {
        }

        /// <summary>
        /// Starts a raid on raidbossId, spending consumeBP with the deck at deckIndex. On success
        /// it updates BP and the full-BP date, maps the same result into a new CStartRaidMission,
        /// calls CopyResponse(res) on it, and passes that object, not r, to the callback.
        /// </summary>
        public void StartRaidMission(string raidbossId, int consumeBP, int deckIndex, Action<CResponse> callback)
        {
            CStartRaidMission res = new CStartRaidMission();
            WWWPost post = new WWWPost();
            Dictionary<string, string> headers = new Dictionary<string, string>();

            post.AddField("raidbossId", raidbossId);
            post.AddField("consumeBP", consumeBP);
            post.AddField("deckIndex", deckIndex);

            CompleteRequest(headers, post.Post, true, false, true);
            GetResponse(Protocol.startRaidMission, headers, post.Post, res, (r) =>
            {
                if (!r.isError)
                {
                    JsonData json = r.json.FirstArrayData("result");

                    AccountManager.Instance.Account.BP.SetValueAndForceNotify((int)json["BP"]);
                    // Convert.ToDateTime parses the string with the current culture and throws
                    // FormatException if it cannot.
                    AccountManager.Instance.Account.maxBPExpectedDate.SetValueAndForceNotify(Convert.ToDateTime(json["maxBPExpectedDate"].ToString()));

                    raidMission = JsonMapper.ToObject<CStartRaidMission>(json.ToJson());
                    raidMission.CopyResponse(res);
                    callback(raidMission);
                }
                else
                {
                    HandleError(r.errors);
                    // The callback also runs on error, with r rather than a CStartRaidMission, and
                    // raidMission keeps its previous value.
                    callback(r);
                }
            });
        }

        /// <summary>
        /// Reports the damage dealt in raidMissionId and ends the mission. A nonzero damage takes
        /// the server's result; zero damage builds a local result instead.
        /// </summary>
        public void EndRaidMission(string raidMissionId, int damage, Action<CResponse> callback)
        {
            CEndRaidMission res = new CEndRaidMission();
            WWWPost post = new WWWPost();
            Dictionary<string, string> headers = new Dictionary<string, string>();

            post.AddField("raidMissionId", raidMissionId);
            post.AddField("damage", damage);

            CompleteRequest(headers, post.Post, true, false, true);
            GetResponse(Protocol.endRaidMission, headers, post.Post, res, (r) =>
            {
                if (!r.isError)
                {
                    // Zero damage skips parsing and builds a CEndRaidMission with attackReward 0
                    // and the raidboss of the last started mission, which needs raidMission to be
                    // non-null; the callback then gets r, e.g. EndRaidMission(id, 0, cb) leaves
                    // the result in endRaidMission and gives cb the plain response.
                    if (damage != 0)
                    {
                        JsonData json = r.json.FirstArrayData("result");
                        endRaidMission = JsonMapper.ToObject<CEndRaidMission>(json.ToJson());
                        endRaidMission.CopyResponse(res);
                        callback(endRaidMission);
                    }
                    else
                    {
                        endRaidMission = new CEndRaidMission();
                        endRaidMission.CopyResponse(res);
                        endRaidMission.raidMissionId = raidMissionId;
                        endRaidMission.raidboss = raidMission.raidboss;
                        endRaidMission.attackReward = 0;

                        callback(r);
                    }
                }
                else
                {
                    // On error the callback is not invoked and endRaidMission keeps its previous
                    // value.
                    HandleError(r.errors);
                }
            });
        }

        /// <summary>
        /// Reloads every raid boss the account takes part in, keyed by raidbossId, after clearing
        /// the local collection; an InvalidOperationException is logged and the callback still runs
        /// with what was added so far.
        /// </summary>
        public void GetRaidbossList(Action<CResponse> callback)
        {
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();
            Dictionary<string, string> headers = new Dictionary<string, string>();

            CompleteRequest(headers, post.Post, true, false, true);
            GetResponse(Protocol.getRaidbossList, headers, post.Post, res, (r) =>
            {
                if (!r.isError)
                {
                    JsonData json = r.json["result"];

                    AccountManager.Instance.Account.Raidboss.Clear();
                    if(json.GetJsonType() != JsonType.None)
                    {
                        try
                        {
                            for(var i = 0; i<json.Count; i++)
                            {
                                JsonData data = json[i];
                                Raidboss rb = JsonMapper.ToObject<Raidboss>(data.ToJson());
                                // Entries whose raidbossId is null or empty are dropped, which is
                                // stricter than the character list's check, where a null id gets
                                // through.
                                if (string.IsNullOrEmpty(rb.raidbossId)) continue;
                                AccountManager.Instance.Account.Raidboss.Add(rb.raidbossId, rb);
                            }
                        }
                        catch(InvalidOperationException e)
                        {
                            Debug.LogError(e.ToString());
                        }
                    }

                    callback(r);
                }
                else
                {
                    HandleError(r.errors);
                }
            });
        }

        /// <summary>
        /// Sends a help request for raidbossId; the reply changes no local state and the callback
        /// runs only on success.
        /// </summary>
        public void RequestForHelp(string raidbossId, Action<CResponse> callback)
        {
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();
            Dictionary<string, string> headers = new Dictionary<string, string>();

            post.AddField("raidbossId", raidbossId);

            CompleteRequest(headers, post.Post, true, false, true);
            GetResponse(Protocol.requestForHelp, headers, post.Post, res, (r) =>
            {
                if (!r.isError)
                {
                    callback(r);
                }
                else
                {
                    HandleError(r.errors);
                }
            });
        }

        /// <summary>
        /// Fetches one raid boss and hands it to ReplaceRaidboss, refreshing a single entry without
        /// reloading the whole list through GetRaidbossList.
        /// </summary>
        public void GetRaidboss(string raidbossId, Action<CResponse> callback)
        {
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();
            post.AddField("raidbossId", raidbossId);
            Dictionary<string, string> headers = new Dictionary<string, string>();

            CompleteRequest(headers, post.Post, true, false, true);
            GetResponse(Protocol.getRaidboss, headers, post.Post, res, (r) =>
            {
                if (!r.isError)
                {
                    JsonData json = r.json.FirstArrayData("result");

                    Raidboss item = JsonMapper.ToObject<Raidboss>(json.ToJson());
                    AccountManager.Instance.Account.ReplaceRaidboss(item);

                    callback(r);
                }
                else
                {
                    HandleError(r.errors);
                }
            });
        }

        /// <summary>
        /// Claims the participant reward for raidbossId; nothing in the account is updated here,
        /// and the reply goes to the callback untouched.
        /// </summary>
        public void ReceiveParticipantReward(string raidbossId, Action<CResponse> callback)
        {
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();
            Dictionary<string, string> headers = new Dictionary<string, string>();

            post.AddField("raidbossId", raidbossId);
            
            CompleteRequest(headers, post.Post, true, false, true);
            GetResponse(Protocol.receiveParticipantReward, headers, post.Post, res, (r) =>
            {
                if (!r.isError)
                {
                    callback(r);
                }
                else
                {
                    HandleError(r.errors);
                }
            });
        }
    }
}
