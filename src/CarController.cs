/*
 * Drives a wheeled vehicle from on-screen gas, brake and gear pads. Start anchors the pads to the
 * right edge of the screen, reads steering and drive settings from PlayerPrefs and builds an idle
 * engine audio source. Each Update runs while the game has started and is neither paused nor over.
 * It raycasts the mouse (in the editor) or each touch against the pad colliders to set apply_gas,
 * apply_brakes and isForwardGear, then turns those flags into motor and brake torque on the
 * WheelColliders reached through GetCollider and spins the tyre meshes. Pause forces braking, and
 * entering a "destination" trigger marks the level finished on GameSetup.
 */
using UnityEngine;

public class CarController : MonoBehaviour
{
    
	/// <summary>
	/// Indexed the same way as the WheelColliders in Update: 0 and 1 steer, 2 and 3 are always
	/// driven, and 0 and 1 are also driven with four-wheel drive. Entries 4 and 5 are used only
	/// when isGameHasMoreTires is set, and every entry needs a WheelCollider on its GameObject.
	/// </summary>
	public Transform[] wheels;
	/// <summary>
	/// Visual front wheel disks; entries 0 and 1 are turned each frame to show steering.
	/// </summary>
	public Transform[] frdisks;
	/// <summary>
	/// Wheel meshes spun from the matching collider's rpm; needs four entries, or six with more
	/// tires.
	/// </summary>
	public Transform[] tyre;
    GameObject car;
	/// <summary>
	/// Normal centre of mass, restored at the start of every Update frame.
	/// </summary>
	public Vector3 Center_of_Mass = new Vector3();
    /// <summary>
    /// Centre of mass used only on frames where the brake pad is held.
    /// </summary>
    public Vector3 Center_of_Mass_Break = new Vector3();
	
	//variables
	public float enginePower,power,brake,steer;
	/// <summary>
	/// power and brake are rebuilt from the pad flags every frame, and steer is copied unchanged to
	/// wheels 0 and 1. currentSpeed is derived from wheel 3's rpm and compared with maxSpeed before
	/// motor power is given; deacclerationSpeed is the coasting brake torque.
	/// </summary>
	public float currentSpeed,maxSpeed,deacclerationSpeed;
	public bool isForwardGear;
    public bool isjoystickup;
	string gearstring="Forward";
    float yamount=0.0f;
	int keypressed=0;
	
	//editor variables
	public GameObject GasPad;
	public GameObject BreakPad;
	public GameObject GearPad;
	public GameObject joystick;
	public GameObject timeTextMesh;
	public GameObject excavatorinsand;
	public GameObject sandindumper;
	public Sprite gearForward;
	public Sprite gearReverse;
    public Sprite joyForward;
    public Sprite joyReverse;
	public GameObject excavatorbody;
	public Camera hcamera;

	bool front = false;
	bool back=false;
    /// <summary>
    /// Pad state that carries over between frames, unlike power and brake. It is cleared on release
    /// over a pad, when a mobile device has no touches, by pressing the opposite pad, on touch
    /// devices when no touch is over the gas pad, and by Pause.
    /// </summary>
    public bool apply_gas = false;
    bool apply_brakes = false;
	/// <summary>
	/// Overwritten in Start as 270 divided by the stored "steer" setting.
	/// </summary>
	public float divider=30;
	bool isPaused=false;
	bool animat=false;

    CarController carscript;

    Vector3 v3StartRot;
    Vector2 v2Axis;
    float fStartAngle = 0;
    bool flag = false;
    public float maxSteer = 30.0f;


    //mouse
    Vector2 lastMousePosition;
    public float totalRotation = 0.0f;
    private bool reachedMaxRotation = false;
    bool isMouseUp;
    RuntimePlatform platform;
    RaycastHit hitt;
    public int i;
    RaycastHit hit;
    RaycastHit hit2;
    bool isCollisionEnable = true;
    bool EngineStart = true;
    /// <summary>
    /// When set, wheels 4 and 5 also get the coasting brake and tyre spin, so wheels and tyre need
    /// six entries.
    /// </summary>
    public bool isGameHasMoreTires;
    bool touchDown;
    public float forceStrength;
    /// <summary>
    /// Sets up physics, pad layout, settings and audio once; Update relies on the audio source and
    /// the settings made here.
    /// </summary>
    void Start()
    {
        isGameStart = true;  
        yamount = 0.0f;
        // Interpolation smooths the rendered motion between physics steps.
        rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        // Reference time for re-enabling isCollisionEnable half a second later in Update.
        timeToCollide = Time.timeSinceLevelLoad;
        isCollisionEnable = true;
        iscollided=false;
		rigidbody.centerOfMass = Center_of_Mass;
        isForwardGear = true;
        isjoystickup = true;
        apply_gas = false;
        apply_brakes = false;
        platform = Application.platform;
        carscript = (CarController)transform.GetComponent("CarController");
        flag = false;


        // Each pad keeps the depth and height it had on screen and only its x moves, to an offset
        // from the right edge. The round trip through hcamera therefore puts it back at the same
        // distance from the camera.
        Vector3 sp =  hcamera.WorldToScreenPoint( GasPad.transform.position);
        sp.x = Screen.width-Utils.getX(70);
        Vector3 location =hcamera.ScreenToWorldPoint(sp);
        GasPad.transform.position = location;
        
        sp = hcamera.WorldToScreenPoint(BreakPad.transform.position);
        sp.x = Screen.width - Utils.getX(180);
        location = hcamera.ScreenToWorldPoint(sp);
        BreakPad.transform.position = location;

        sp = hcamera.WorldToScreenPoint(GearPad.transform.position);
        sp.x = Screen.width - Utils.getX(80);
        location = hcamera.ScreenToWorldPoint(sp);
        GearPad.transform.position = location;

        // A higher stored value gives a smaller divider, e.g. 30 gives 9.
        divider = 270.0f / PlayerPrefs.GetInt("steer", 15);//270.0f/15.0f = 18.0f; 
        
        // A missing key reads as 0, so four-wheel drive is on only when the stored value is
        // exactly 1.
        if (PlayerPrefs.GetInt("fourwheeldrive") == 1)
            isFourWheelDrive = true;
        else
            isFourWheelDrive = false;
        
        // Clips and the handle texture are loaded by path from a Resources folder.
        sound_carIdle = (AudioClip)Resources.Load("Sounds/Car Idle", typeof(AudioClip));
        sound_raceUp = (AudioClip)Resources.Load("Sounds/Car RaceUp", typeof(AudioClip));
        handleTexture = (Texture2D)Resources.Load("handle", typeof(Texture2D));
        // The engine loop starts two seconds after Start; the touch branch of Update only ramps
        // its pitch while it is playing.
        carIdle_audio = transform.gameObject.AddComponent<AudioSource>();
        carIdle_audio.clip = sound_carIdle;
        carIdle_audio.playOnAwake = false;
        carIdle_audio.rolloffMode = AudioRolloffMode.Linear;
        carIdle_audio.volume = 1;
        carIdle_audio.loop = true;
        carIdle_audio.PlayDelayed(2);
        EngineStart = false;
        StartTheCar = true;

       

        raceUp_audio = transform.gameObject.AddComponent <AudioSource>();  
        raceUp_audio.clip = sound_raceUp;
        raceUp_audio.playOnAwake = false;
        raceUp_audio.pitch = 0;
    }
    public bool isFourWheelDrive;
	public bool isGameStart;
    public AudioClip sound_carIdle;
    public AudioClip sound_raceUp;
    public AudioClip sound_raceDown;
    public AudioSource carIdle_audio;
    public AudioSource raceUp_audio;
    public AudioClip crashsound;


    public bool soundPlay = true;
    public bool soundStopFlag = true;

    /// <summary>
    /// SoundPlayOneTime and SoundStop flip soundPlay and soundStopFlag as a pair; SoundStop also
    /// stops the engine loop.
    /// </summary>
    public void SoundPlayOneTime()
    {
        soundPlay = false;
        soundStopFlag = true;
    }
    public void SoundStop()
    {
        carIdle_audio.Stop();
        soundStopFlag = false;
        soundPlay = true;
    }
    float timeToCollide;
    Texture2D handleTexture;
    RaycastHit hitinside;
    bool StartTheCar;
    public AudioClip Carignition;
    public GameObject StartTheCarText;
    public GameObject hornButton;
    public AudioClip hornSound;
    private string previousCollider= string.Empty;
    public float Brake;

    /// <summary>
    /// Update handles no controls until this is true; Start sets it true.
    /// </summary>
    public void isGameStarted(bool started)
    {
        isGameStart = started;
    }
    /// <summary>
    /// Only the gear sprite changes; isForwardGear keeps its current value.
    /// </summary>
    public void Default()
    {
        GearPad.GetComponent<SpriteRenderer>().sprite = gearForward;
    }

    bool isGameOver;
	void Update ()
    {
        // All control, torque and wheel updates are skipped while paused, after game over or
        // before the game starts, so the colliders keep whatever torque they last had.
        if (!isPaused&&!isGameOver&&isGameStart)
        {
            // The ray defaults to the mouse and is replaced by the first touch; both branches
            // below rebuild it before using it.
            ray = hcamera.ScreenPointToRay(Input.mousePosition);
            if (Input.touchCount > 0)
            {
                ray = hcamera.ScreenPointToRay(Input.GetTouch(0).position);
            }
            #region Basic Controls

            // Reset every frame so that the braking centre of mass set below lasts only while the
            // brake is held.
            rigidbody.centerOfMass = Center_of_Mass;
            GasPad.transform.localRotation = Quaternion.Euler(0, 0, 0);
            BreakPad.transform.localRotation = Quaternion.Euler(0, 0, 0);

            // Power and brake start from zero each frame; only the pad flags and the gear carry
            // over.
            power = 0;
            brake = 0;
            int i = 0;
            Touch touch;
            int TouchCount = Input.touchCount;

            if (TouchCount == 0)
            {
                // On phones, lifting every finger releases both pads at once.
                if (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer)
                {
                    power = 0;
                    brake = 0;
                    apply_brakes = false;
                    apply_gas = false;
                }
            }
            touchDown = false;
            // Editor builds read the mouse; every other platform goes through the touch loops
            // below.
            if (platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.WindowsEditor)
            {
                ray = hcamera.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {
                    // Gas needs the button held over the pad every frame. Brake and gear react
                    // only on the frame the button goes down, so one click toggles the gear once.
                    if (Input.GetMouseButton(0))
                    {
                        if (hit.collider.gameObject == hornButton && !EngineStart)
                        {
                            audio.PlayOneShot(hornSound);
                        }
                        if (hit.collider.gameObject == GasPad)
                        {
                            print(hit.collider.gameObject.name);
                            apply_gas = true;
                            apply_brakes = false;
                            touchDown = true;
                        }
                    }
                    if(Input.GetMouseButtonDown(0))
                    {
                        if (hit.collider.gameObject == BreakPad)
                        {
                            print(hit.collider.gameObject.name);
                            apply_brakes = true;
                            apply_gas = false;
                        }
                        if (hit.collider.gameObject == GearPad)
                        {
                            print(hit.collider.gameObject.name);
                            if (isForwardGear)
                            {
                                hit.collider.gameObject.GetComponent<SpriteRenderer>().sprite = gearReverse;
                            }
                            else
                            {
                                hit.collider.gameObject.GetComponent<SpriteRenderer>().sprite = gearForward;
                            }
                            isForwardGear = !isForwardGear;
                        }
                    }


                    // The flags persist, so releasing the button anywhere other than the gas or
                    // brake pad leaves them as they were.
                    if (Input.GetMouseButtonUp(0))
                        if (Physics.Raycast(ray, out hit))
                        {
                            if (hit.collider.gameObject == GasPad || hit.collider.gameObject == BreakPad)
                            {

                                power = 0;
                                brake = 0;
                                apply_brakes = false;
                                apply_gas = false;
                            }
                        }
                }

                // Pitch rises by 0.01 per frame while gas is held and stops a step past 1.4, about
                // 40 frames from 1.0. On release it falls by 0.02 per frame toward 1.0. The steps
                // are per frame, not per second.
                if (touchDown)
                {
                    if (carIdle_audio.pitch <= 1.4f)
                    {
                        carIdle_audio.pitch += 0.01f;
                    }
                }
                else if (!touchDown)
                {
                    if (carIdle_audio.pitch > 1.0f)
                    {
                        carIdle_audio.pitch -= 0.02f;
                    }
                    else if (carIdle_audio.pitch < 0)
                    {
                        carIdle_audio.pitch = 0;
                    }
                }
            }
            else
            {
                // The first pass handles presses and releases for each touch; the loop stops as
                // soon as isGameOver becomes true.
                for (i = 0; i < TouchCount&&!isGameOver; i++)
                {
                    touch = Input.GetTouch(i);
                    ray = hcamera.ScreenPointToRay(touch.position);
                    if (Physics.Raycast(ray, out hit))
                    {
                        // Began fires once per finger, so each tap toggles the joystick or the
                        // gear once however long it is held.
                        if (touch.phase == TouchPhase.Began)
                        {
                            if (hit.collider.gameObject == hornButton&&StartTheCar) 
                            {
                                audio.PlayOneShot(hornSound);
                            }
                            if (hit.collider.gameObject == GasPad)
                            {
                                apply_gas = true;
                                apply_brakes = false;
                                touchDown = true;
                            }
                            if (hit.collider.gameObject == BreakPad)
                            {
                                apply_brakes = true;
                                apply_gas = false;
                            }
                            if (hit.collider.gameObject == joystick)
                            {
                                if (isjoystickup)
                                {
                                    hit.collider.gameObject.GetComponent<SpriteRenderer>().sprite = joyReverse;
                                }
                                else
                                {
                                    hit.collider.gameObject.GetComponent<SpriteRenderer>().sprite = joyForward;
                                }
                                isjoystickup = !isjoystickup;
                            }
                            if (hit.collider.gameObject == GearPad)
                            {
                                if (isForwardGear)
                                {
                                    hit.collider.gameObject.GetComponent<SpriteRenderer>().sprite = gearReverse;
                                }
                                else
                                {
                                    hit.collider.gameObject.GetComponent<SpriteRenderer>().sprite = gearForward;
                                }
                                isForwardGear = !isForwardGear;
                            }
                        }

                        // A finger lifting over either the gas or the brake pad releases both.
                        if (touch.phase == TouchPhase.Ended)
                        {
                            if (hit.collider.gameObject == GasPad || hit.collider.gameObject == BreakPad)
                            {

                                power = 0;
                                brake = 0;
                                apply_brakes = false;
                                apply_gas = false;
                            }
                        }
                    }
                }
                // Second pass: gas counts as held if any current touch is over the gas pad, so it
                // stays detected while another finger is down elsewhere.
                touchDown = false;
                for (i = 0; i < TouchCount&&!isGameOver; i++)
                {
                    touch = Input.GetTouch(i);
                    ray = hcamera.ScreenPointToRay(touch.position);
                    if (Physics.Raycast(ray, out hit))
                    {
                        if (hit.collider.gameObject == GasPad)
                        {
                            touchDown = true;
                            break;
                        }
                    }
                }

                // Gas is reasserted only while the pitch is at most 1.4; above that, apply_gas
                // keeps its value from earlier frames.
                if (carIdle_audio.isPlaying && touchDown)
                {
                    if (carIdle_audio.pitch <= 1.4f)
                    {
                        carIdle_audio.pitch += 0.01f; 
                        apply_gas = true;
                        apply_brakes = false;
                    }

                }
                else if (carIdle_audio.isPlaying && !touchDown)
                {

                    // Releasing gas clears it only while the pitch is at least 1.0. For example, a
                    // frame at 1.01 drops the pitch to 0.99 and clears gas in that same frame, and
                    // later frames below 1.0 leave the flags alone.
                    if (carIdle_audio.pitch >= 1.0f)
                    {
                        carIdle_audio.pitch -= 0.02f;
                        power = 0;
                        brake = 0;
                        apply_gas = false;
                    }
                }
            }


            if (apply_gas)
            {
                // Tilts the pad 30 degrees as feedback; the tilt is undone at the top of the next
                // frame.
                GasPad.transform.localRotation = Quaternion.Euler(30, 0, 0);

                // Motor power comes at a fixed 0.6 of enginePower, with the sign following the
                // gear, and only up to maxSpeed either way.
                if (Mathf.Abs(currentSpeed) <= maxSpeed)
                {
                    if (isForwardGear)
                    {
                        power = 0.6f;
                    }                   
                    else
                    {
                        power = -0.6f;
                    }
                }
            }
            else if (!apply_gas)
            {
                // With no gas, wheels 2 and 3, and 4 and 5 on a truck with more tires, get
                // deacclerationSpeed as brake torque so the truck coasts to a stop.
                GetCollider(2).brakeTorque = deacclerationSpeed;
                GetCollider(3).brakeTorque = deacclerationSpeed;
                GetCollider(2).motorTorque = 0;
                GetCollider(3).motorTorque = 0;
                if (isGameHasMoreTires)
                {
                    GetCollider(4).brakeTorque = deacclerationSpeed;
                    GetCollider(5).brakeTorque = deacclerationSpeed;
                    GetCollider(4).motorTorque = 0;
                    GetCollider(5).motorTorque = 0;
                }

            }
            // Brake torque scales with mass, e.g. a mass of 2000 gives 2000 × 0.05 = 100. That
            // makes brake positive, which selects the braking branch below.
            if (apply_brakes)
            {
                BreakPad.transform.localRotation = Quaternion.Euler(30,0, 0);
                rigidbody.centerOfMass = Center_of_Mass_Break;
                brake = rigidbody.mass * 0.05f;
            }


            // Turns the ±0.6 factor into torque, e.g. an enginePower of 500 gives 300 forward or
            // −300 in reverse; with no gas it stays 0.
            power = power * enginePower;
            // Wheels 0 and 1 carry the steering; steer is applied unchanged every frame.
            GetCollider(0).steerAngle = steer;
            GetCollider(1).steerAngle = steer;

            // Any brake overrides gas: both axles brake and their motor torque is set to zero.
            if (brake > 0)
            {

                GetCollider(0).brakeTorque = brake;
                GetCollider(1).brakeTorque = brake;
                GetCollider(2).brakeTorque = brake;
                GetCollider(3).brakeTorque = brake;
                GetCollider(2).motorTorque = 0;
                GetCollider(3).motorTorque = 0;
                GetCollider(0).motorTorque = 0;
                GetCollider(1).motorTorque = 0;

            }
            else
            {

                // Wheels 2 and 3 keep the coasting brake set above while there is no gas.
                GetCollider(0).brakeTorque = 0;
                GetCollider(1).brakeTorque = 0;
                GetCollider(2).brakeTorque = apply_gas ? 0 : deacclerationSpeed;
                GetCollider(3).brakeTorque = apply_gas ? 0 : deacclerationSpeed;
                GetCollider(2).motorTorque = power;
                GetCollider(3).motorTorque = power;
                if (isFourWheelDrive)
                {
                    GetCollider(0).motorTorque = power;
                    GetCollider(1).motorTorque = power;
                }

            }
            // A stored "steering" of 0 turns the disks to match the collider angle. Any other
            // value turns them by device tilt, e.g. an acceleration.x of 0.5 gives 10 degrees.
            // This is visual only; the colliders still use steer.
            if (PlayerPrefs.GetInt("steering") == 0)
            {
                frdisks[0].localRotation = Quaternion.Euler(0, GetCollider(0).steerAngle, 0);
                frdisks[1].localRotation = Quaternion.Euler(0, GetCollider(1).steerAngle, 0);
            }
            else
            {
                frdisks[0].localRotation = Quaternion.Euler(0, Input.acceleration.x * 20, 0);
                frdisks[1].localRotation = Quaternion.Euler(0, Input.acceleration.x * 20, 0);

            }
            // rpm × 6 gives degrees per second, since one revolution per minute is 360 degrees
            // over 60 seconds; multiplying by deltaTime gives this frame's turn.
            tyre[0].Rotate(GetCollider(0).rpm * 6 * Time.deltaTime, 0, 0);
            tyre[1].Rotate(GetCollider(1).rpm * 6 * Time.deltaTime, 0, 0);
            tyre[2].Rotate(GetCollider(2).rpm * 6 * Time.deltaTime, 0, 0);
            tyre[3].Rotate(GetCollider(3).rpm * 6 * Time.deltaTime, 0, 0);
            if (isGameHasMoreTires)
            {
                tyre[4].Rotate(GetCollider(4).rpm * 6 * Time.deltaTime, 0, 0);
                tyre[5].Rotate(GetCollider(5).rpm * 6 * Time.deltaTime, 0, 0);
            }
            // Speed comes from wheel 3 alone, e.g. radius 0.5 and 100 rpm give 6 × 0.5 × 100 × 60
            // / 1000 = 18, and rounding makes it whole. In reverse the rpm is negative, which is
            // why the gas check uses the absolute value.
            currentSpeed = 6 * GetCollider(3).radius * GetCollider(3).rpm * 60 / 1000;
            currentSpeed = Mathf.Round(currentSpeed);
            // Re-enables isCollisionEnable once more than half a second has passed since
            // timeToCollide.
            if (Time.timeSinceLevelLoad - timeToCollide > .5f && !isCollisionEnable)
            {
                isCollisionEnable = true;
            }
            #endregion 
		}

    }

    /// <summary>
    /// Stops the engine loop.
    /// </summary>
    public void stopAllSounds()
    {
        carIdle_audio.Stop();
    }

    //Utility methods
    WheelCollider GetCollider(int n)
    {
		// Looks the WheelCollider up on every call, so n must be a valid index into wheels and
		// that object must carry the component.
		return wheels[n].gameObject.GetComponent<WheelCollider>();
	}

	/// <summary>
	/// Only writes a log line; it sets no torque.
	/// </summary>
	public void ApplyBreaks()
    {
        Debug.Log(transform.name + " breaks");
	}

    /// <summary>
    /// Pausing and unpausing are handled the same way: pad state is cleared and wheels 0 to 3 get a
    /// brake torque of mass × 0.9, e.g. 1800 for a mass of 2000. Once Update runs its controls
    /// again, these torques are replaced.
    /// </summary>
    public void Pause(bool val)
    {
        isGameFinished = val;
        isPaused = val;

        power = 0;
        brake = 0;
        apply_brakes = false;
        apply_gas= false;
        GetCollider(0).brakeTorque = rigidbody.mass * 0.9f;
        GetCollider(1).brakeTorque = rigidbody.mass * 0.9f;
        GetCollider(2).brakeTorque = rigidbody.mass * 0.9f;
        GetCollider(3).brakeTorque = rigidbody.mass * 0.9f;
        GetCollider(2).motorTorque = 0;
        GetCollider(3).motorTorque = 0;


    }
    WheelHit whit;
    bool iscollided;
    bool status;


    /// <summary>
    /// Setting this true halts Update's controls and ends its touch loops early.
    /// </summary>
    private void SetGameOverWithCrash(bool val)
    {
        isGameOver = val;    
    }

    bool isGameFinished;
    /// <summary>
    /// Touching a "destination" trigger tells the GameSetup on the object named "MainCamera" that
    /// the level is finished; GameSetup then freezes time and shows the success dialogue.
    /// </summary>
    void OnTriggerEnter(Collider colInfo)
    {
        if (colInfo.gameObject.tag == "destination")
        {
            GameObject.Find("MainCamera").GetComponent<GameSetup>().isLevelFinish = true;
        }
    }
    void OnCollisionStay(Collision collision)
    {
       
    }

    Ray ray;

    /// <summary>
    /// These helpers look only at the first touch and return false when there are no touches.
    /// </summary>
    bool isTouchDown()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                return true;
            }
        }
        return false;
    }
    bool isTouchMoved()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                return true;
            }
        }
        return false;
    }
    bool isTouchEnded()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                return true;
            }
        }
        return false;
    }
}
