/*
 * Moves a camera through a scripted series of shots around the auto transform, and records or
 * replays that transform's path through the file Zapis.txt. Start is one coroutine: an opening
 * pan, then a fixed series of shots, each held until Test finds a maska collider in a box between
 * two points, and finally an endless follow of punkt. FixedUpdate either appends the pose of auto
 * each physics step or, when the file existed, writes the next stored pose back to it.
 * OnApplicationQuit saves the recorded poses.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class WideoPromocyjne : MonoBehaviour
{
	public Transform kamera;
	public LayerMask maska;
	/// <summary>
	/// Recorded poses, filled together one entry per physics step, so index i of pozycja and obrot
	/// describes the same step.
	/// </summary>
	public List<Vector3> pozycja = new List<Vector3>();
	public List<Quaternion> obrot = new List<Quaternion>();
	/// <summary>
	/// Assigned partway through Start; FixedUpdate uses it only once zapisuj or granica is set,
	/// which happens after this assignment.
	/// </summary>
	Transform auto;
	bool zapisuj;
	/// <summary>
	/// granica is the pose count from the file's first line; id is the next line of dane to apply,
	/// starting at 1 to skip that count line.
	/// </summary>
	int granica;
	int id;
	string[] dane;

	public System.Collections.IEnumerator Start()
	{
		yield return new WaitForSeconds(1);
		GetComponent<Inicjalizator>().odliczanie.gameObject.SetActive(false);

		kamera.position = new Vector3(-15,20.5f,44.5f);
		kamera.rotation = Quaternion.Euler(45,180,0);
		// 300 steps of 0.25 move the camera 75 units toward negative z before przepust is set.
		for(int i = 0;i < 300;i++)
		{
			kamera.position -= Vector3.forward * 0.25f;
			yield return new WaitForFixedUpdate();
		}
		GetComponent<Inicjalizator>().przepust = true;
		GetComponent<Inicjalizator>().odliczanie.gameObject.SetActive(true);
		yield return new WaitForFixedUpdate();

		auto = GetComponent<Panel>().fizyka.transform;

		// With no file, recording starts; otherwise the Fizyka component on auto is disabled so
		// the replayed poses alone move it.
		if(!File.Exists("Zapis.txt"))zapisuj = true;
		else
		{
			StreamReader plik = File.OpenText("Zapis.txt");
			dane = plik.ReadToEnd().Split('\n');
			granica = int.Parse(dane[0]);

			id = 1;
			auto.GetComponent<Fizyka>().enabled = false;
			plik.Close();
		}

		Transform punkt = GetComponent<Panel>().punkt;
		kamera.position = punkt.position;
		Renderer render = auto.GetComponentInChildren<Renderer>();

		Vector3 pozycja = new Vector3(2,6,17);
		// Each shot lasts until Test hits maska across a line; here the box is centred at
		// (-15,0,3) with half-extents (10,2,1), the z extent raised from 0 to 1.
		while(!Test(new Vector3(-25,0,3),new Vector3(-5,0,3)))
		{
			// A factor of 0.3 leaves 70% of the gap each step, so after two steps 49% remains: an
			// eased follow rather than a jump.
			kamera.position = Vector3.Lerp(kamera.position,punkt.position,0.3f);
			kamera.rotation = Quaternion.Lerp(kamera.rotation,punkt.rotation,0.2f);
			yield return new WaitForFixedUpdate();
		}
		kamera.position = pozycja;
		while(!Test(new Vector3(9,0,45),new Vector3(9,0,25)))
		{
			kamera.LookAt(render.bounds.center);
			yield return new WaitForFixedUpdate();
		}
		kamera.position = new Vector3(29,6,38);
		while(!Test(new Vector3(35,0,7),new Vector3(15,0,7)))
		{
			kamera.LookAt(render.bounds.center);
			yield return new WaitForFixedUpdate();
		}
		kamera.position = new Vector3(27,1,-10);

		while(!Test(new Vector3(27,0,-35),new Vector3(6,0,-35)))
		{
			kamera.LookAt(render.bounds.center);
			yield return new WaitForFixedUpdate();
		}
		kamera.rotation = auto.rotation;
		// Parenting carries the camera along with auto at a fixed local offset until the next
		// trigger line is reached.
		kamera.parent = auto;
		kamera.localPosition = new Vector3(1,0.45f,-1.4f);
		
		while(!Test(new Vector3(104,0,-31),new Vector3(124,0,-35)))yield return new WaitForFixedUpdate();
		kamera.parent = null;
		// Saves punkt's local offset so it can be put back once the scripted shots end.
		Vector3 lokalna = punkt.localPosition;
		punkt.localPosition = new Vector3(0,1.2f,-3.1f);

		while(!Test(new Vector3(82,5,15),new Vector3(82,5,35)))
		{
			kamera.position = Vector3.Lerp(kamera.position,punkt.position,0.4f);
			kamera.rotation = Quaternion.Lerp(kamera.rotation,punkt.rotation,0.2f);
			yield return new WaitForFixedUpdate();
		}
		kamera.position = new Vector3(75,12.5f,5.3f);
		while(!Test(new Vector3(70,5,-14),new Vector3(48,5,-14)))
		{
			kamera.LookAt(render.bounds.center);
			yield return new WaitForFixedUpdate();
		}
		kamera.rotation = auto.rotation;
		kamera.parent = auto;
		kamera.localPosition = new Vector3(1.6f,0.45f,-2.73f);
		kamera.localRotation = Quaternion.Euler(0,-20,0);

		while(!Test(new Vector3(65,0,-140),new Vector3(85,0,-140)))yield return new WaitForFixedUpdate();
		kamera.parent = null;
		kamera.position = new Vector3(95,8,-193.2f);
		kamera.rotation = Quaternion.Euler(0,0,0);

		while(!Test(new Vector3(125,0,-146),new Vector3(105,0,-146)))yield return new WaitForFixedUpdate();

		// With zero local offset under punkt, the camera sits exactly at the pozycjaKameryMaska
		// point taken from Fizyka.
		punkt.localPosition = auto.GetComponent<Fizyka>().pozycjaKameryMaska;
		kamera.parent = punkt;
		kamera.localPosition = Vector3.zero;
		kamera.localRotation = Quaternion.identity;

		while(!Test(new Vector3(135,0,-175),new Vector3(155,0,-175)))yield return new WaitForFixedUpdate();
		kamera.parent = null;
		kamera.position = new Vector3(145,10,-195);
		while(!Test(new Vector3(125,0,-205),new Vector3(105,0,-205)))
		{
			kamera.LookAt(render.bounds.center);
			yield return new WaitForFixedUpdate();
		}
		kamera.rotation = auto.rotation;
		kamera.parent = auto;
		kamera.localPosition = new Vector3(1,0.45f,-1.4f);

		while(!Test(new Vector3(60,0,-385),new Vector3(60,0,-365)))yield return new WaitForFixedUpdate();
		kamera.parent = null;
		punkt.localPosition = new Vector3(0,1.2f,-3.1f);
		while(!Test(new Vector3(-25,0,-275),new Vector3(-5,0,-275)))
		{
			kamera.position = Vector3.Lerp(kamera.position,punkt.position,0.4f);
			kamera.rotation = Quaternion.Lerp(kamera.rotation,punkt.rotation,0.2f);
			yield return new WaitForFixedUpdate();
		}
		punkt.localPosition = auto.GetComponent<Fizyka>().pozycjaKameryMaska;
		kamera.parent = punkt;
		kamera.localPosition = Vector3.zero;
		kamera.localRotation = Quaternion.identity;

		while(!Test(new Vector3(-25,0,-94),new Vector3(-5,0,-94)))yield return new WaitForFixedUpdate();
		
		punkt.localPosition = lokalna;
		kamera.parent = null;
		kamera.position = punkt.position;
		kamera.rotation = punkt.rotation;

		// This loop never exits: after the last shot the camera keeps easing toward punkt for as
		// long as the component runs.
		while(true)
		{
			kamera.position = Vector3.Lerp(kamera.position,punkt.position,0.3f);
			kamera.rotation = Quaternion.Lerp(kamera.rotation,punkt.rotation,0.2f);
			yield return new WaitForFixedUpdate();
		}
	}
	public void FixedUpdate()
	{
		// Until Start reaches the file check, zapisuj and granica are both unset, so this returns
		// without touching auto.
		if(!zapisuj)
		{
			if(granica > 0)
			{
				// Replay stops advancing once id passes the stored count.
				if(granica < id)return;
				string[] lokalna = dane[id].Split(';');
				// Each line holds position x,y,z and then rotation x,y,z,w, the order
				// OnApplicationQuit writes them in.
				auto.GetComponent<Rigidbody>().position = new Vector3(float.Parse(lokalna[0]),float.Parse(lokalna[1]),float.Parse(lokalna[2]));
				auto.rotation = new Quaternion(float.Parse(lokalna[3]),float.Parse(lokalna[4]),float.Parse(lokalna[5]),float.Parse(lokalna[6]));
				id++;
			}
			return;
		}
		pozycja.Add(auto.position);
		obrot.Add(auto.rotation);
	}
	public void OnApplicationQuit()
	{
		// Only a recording run writes, so a replay run leaves the existing file as it is.
		if(!zapisuj)return;
		StreamWriter plik = File.CreateText("Zapis.txt");
		int ile = pozycja.Count;
		// The count goes first, becoming granica on the next run; each pose line ends with a
		// semicolon before the newline.
		plik.Write(ile + "\n");
		for(int i = 0;i < ile;i++)
		{
			Vector3 punkt = pozycja[i];
			Quaternion obroty = obrot[i];
			plik.Write(punkt.x + ";" + punkt.y + ";" + punkt.z + ";" + obroty.x + ";" + obroty.y + ";" + obroty.z + ";" + obroty.w + ";\n");
		}
		plik.Close();
	}
	public bool Test(Vector3 punkt1,Vector3 punkt2)
	{
		// Builds an axis-aligned box between the two points: half the span on x and z, a fixed
		// half-height of 2, and each horizontal half-extent at least 1.
		Vector3 pozycja = (punkt1 + punkt2) / 2;
		Vector3 wymiary = new Vector3(Mathf.Abs(punkt1.x - punkt2.x),4,Mathf.Abs(punkt1.z - punkt2.z)) / 2;
		// The negated comparison also sets a NaN extent to 1.
		if(!(wymiary.x >= 1))wymiary.x = 1;
		if(!(wymiary.z >= 1))wymiary.z = 1;
		return Physics.CheckBox(pozycja,wymiary,Quaternion.identity,maska); 
	}
}
