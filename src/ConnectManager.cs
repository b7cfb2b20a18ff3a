using UnityEngine;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

/// <summary>
/// Posts forms to the game server. For each php name only the newest request's answer, or its
/// failure, is handed on, once.
/// </summary>
public class ConnectManager : MonoBehaviour {

	//サーバーのベースアドレス
	public string url;

	static readonly HttpClient client = new HttpClient() { Timeout = TimeSpan.FromSeconds(5) };

	//通信中
	Dictionary<string, Task<string>> requestList = new Dictionary<string, Task<string>>();
	//受信済み
	Dictionary<string, CSVData> responseList = new Dictionary<string, CSVData>();
	//失敗済み
	HashSet<string> failList = new HashSet<string>();

	//新しい通信は通信中のものと未読の結果を置き換える
	public void Request(string php, Dictionary<string, string> values) {
		responseList.Remove(php);
		failList.Remove(php);
		requestList[php] = Post(url + php, values);
	}

	static async Task<string> Post(string postUrl, Dictionary<string, string> values) {
		HttpResponseMessage response = await client.PostAsync(postUrl, new FormUrlEncodedContent(values));
		response.EnsureSuccessStatusCode();
		return await response.Content.ReadAsStringAsync();
	}

	//終了した通信を結果に移す
	void CheckFinish(string php) {
		Task<string> task;
		if(!requestList.TryGetValue(php, out task) || !task.IsCompleted) {
			return;
		}
		requestList.Remove(php);
		if(task.IsCompletedSuccessfully) {
			CSVData data = new CSVData();
			data.SetCSVString(task.Result);
			responseList[php] = data;
		}
		else {
			failList.Add(php);
		}
	}

	//受信データ (一度だけ、無ければnull)
	public CSVData GetResponse(string php) {
		CheckFinish(php);
		CSVData data;
		if(!responseList.TryGetValue(php, out data)) {
			return null;
		}
		responseList.Remove(php);
		return data;
	}

	//通信失敗 (一度だけ)
	public bool CheckConnectFail(string php) {
		CheckFinish(php);
		return failList.Remove(php);
	}
}
