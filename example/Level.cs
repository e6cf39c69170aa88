// The start: a console host that does the engine's part for one level. It builds the level's objects
// in code as the level's scene would hold them, wires their public fields as the editor would, and
// plays the level from typed commands, one a line, on standard input (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GssAdSdk;
using UnityEngine;

public class Level
{
    /// <summary>
    /// Printed for an unknown command, and also when a command's argument is missing or is not a
    /// number.
    /// </summary>
    const string Usage = "commands: set KEY N | wait S | play | pause | resume | main | next | restart | escape"
        + " | down NAME | move DX DY | up | tilt X | rpm N | reach | show";
    /// <summary>
    /// One frame is a thirtieth of a second, so "wait S" runs round(S × 30) frames. For example,
    /// wait 0.1 runs 3 frames and wait 2.5 runs 75.
    /// </summary>
    const float Frame = 1 / 30f;

    public GameSetup setup;
    public CarController car;
    public GameObject truck, destination, truckDestination;
    public GameObject[] horses;
    /// <summary>
    /// Objects that "show" lists by name whenever they are active in the hierarchy.
    /// </summary>
    readonly List<GameObject> listed = new List<GameObject>();
    readonly bool phone;
    /// <summary>
    /// The fingerId given to the next phone touch. It counts up with each "down" and is reset to 0
    /// by "up".
    /// </summary>
    int fingers;

    public static void Main(string[] args)
    {
        // The first argument must name one of the five levels, or the usage is printed and nothing
        // runs.
        if (args.Length == 0 || !new[] { "level1", "level2", "level3", "level4", "level5" }.Contains(args[0]))
        {
            Console.WriteLine("usage: dotnet run --project example -- level1..level5 [phone]");
            return;
        }
        // A second argument of "phone" runs the level as Android, and "down" then adds touches as
        // well as moving the pointer.
        Level level = new Level(args[0], args.Length > 1 && args[1] == "phone");
        for (string line; (line = Console.ReadLine()) != null;)
            level.Do(line);
    }

    /// <summary>Loads the level "levelN" (scene index N) and runs its first frame.</summary>
    public Level(string name, bool phone)
    {
        // Makes float.Parse and the printed numbers use a dot as the decimal separator, whatever
        // the machine's locale is.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        this.phone = phone;
        // The scene index is the text after "level", so "level3" gives 3.
        int index = int.Parse(name.Substring(5));
        // Level 2 has no horses, levels 4 and 5 have five, and levels 1 and 3 have three.
        int horseCount = index == 2 ? 0 : index == 4 || index == 5 ? 5 : 3;
        // Must come before any Make call, because Engine.Load clears the engine's object list and
        // every new GameObject adds itself to that list.
        Engine.Load(name, index, phone ? RuntimePlatform.Android : RuntimePlatform.WindowsEditor);
        // The ad list is static and would otherwise keep requests made by an earlier level run in
        // the same process.
        MelrovikAds.requested.Clear();

        // This same object later gets the Camera component, so Camera.main, which looks up the
        // MainCamera tag, finds the camera through it.
        GameObject camera = Make("MainCamera", 0, 0, 0);
        camera.tag = "MainCamera";
        setup = camera.AddComponent<GameSetup>();
        setup.maxTime = 120;
        // The dialogues have size 0, so they get no collider and can never be hit by a press. They
        // start hidden and are listed so that "show" reports them once shown.
        setup.missionStatementDialogue = Make("mission", 0, 0, 0, false, true);
        setup.successDialogue = Make("success", 0, 0, 0, false, true);
        setup.timeUpDialogue = Make("time up", 0, 0, 0, false, true);
        setup.pauseDialogue = Make("pause menu", 0, 0, 0, false, true);
        setup.levelDialogue = Make("level banner", 0, 0, 0, false, true);
        setup.pauseButton = Make("pause button", 0, 0, 0, false, true);
        setup.timeBar = Make("time bar", 0, 0, 0, false, true);
        setup.timeText = Make("clock", 0, 0, 0).AddComponent<TextMesh>();
        // The pads get colliders so that "down" and the scripts' raycasts can hit them. The size
        // is the side of the box around the object's x and y.
        setup.race = Make("gas", 700, 80, 80, false, true);
        setup.brake = Make("brake", 600, 80, 80, false, true);
        setup.gear = Make("gear", 700, 220, 80, false, true);
        setup.joyStick = Make("joystick", 120, 120, 160, false, true);
        setup.joyStick.AddComponent<EasyJoystick>();
        setup.arrow = Make("arrow", 0, 0, 0, false, true);
        setup.truckarrow = Make("truck arrow", 0, 0, 0, false, true);

        // The truck; its other screen controls, the steering wheel, the horn and a joystick lever, show with the gas pad.
        truck = Make("truck", 0, 0, 0, index == 2);
        truck.AddComponent<Rigidbody>().mass = 1000;
        car = truck.AddComponent<CarController>();
        car.enabled = false;
        truck.AddComponent<Rotation>().enabled = false;
        // Six children of the truck, named "wheel collider0" to "wheel collider5". Each gets a
        // WheelCollider, which "rpm" writes to and "show" reads.
        car.wheels = Parts("wheel collider", 6);
        foreach (Transform wheel in car.wheels)
            wheel.gameObject.AddComponent<WheelCollider>();
        car.frdisks = Parts("wheel model", 2);
        car.tyre = Parts("tyre", 6);
        car.isGameHasMoreTires = true;
        car.enginePower = 300;
        car.maxSpeed = 80;
        car.deacclerationSpeed = 20;
        car.Center_of_Mass_Break = new Vector3(0, -0.5f, 1);
        car.hcamera = camera.AddComponent<Camera>();
        car.GasPad = setup.race;
        car.BreakPad = setup.brake;
        car.GearPad = setup.gear;
        car.gearForward = new Sprite();
        car.gearReverse = new Sprite();
        car.GearPad.AddComponent<SpriteRenderer>().sprite = car.gearForward;
        car.joyForward = new Sprite();
        car.joyReverse = new Sprite();
        // Because these are parented under the gas pad, GameObject.Find and Physics.Raycast pass
        // over them while the pad is inactive, even though they are active themselves.
        car.joystick = Make("joystick", 500, 220, 60, true, true, setup.race);
        car.joystick.AddComponent<SpriteRenderer>().sprite = car.joyForward;
        car.hornButton = Make("horn", 400, 60, 60, true, true, setup.race);
        car.hornSound = new AudioClip();
        truck.GetComponent<Rotation>().steeringWheel = Make("wheel", 150, 250, 200, true, true, setup.race);
        // The truck destination is hidden on level 4. Its size-4 collider is what "reach" passes
        // to the truck.
        truckDestination = Make("truck destination", 0, 0, 4, index != 4);
        truckDestination.tag = "destination";
        setup.truck = truck;
        setup.parkedTruck = Make("parked truck", 0, 0, 0);

        // The horses, each with its arrow; each walks after the one before it until it is led.
        setup.horse = setup.horseObject = Make("horses", 0, 0, 0, horseCount > 0);
        destination = Make("destination", 30, 0, 4);
        destination.tag = "destination";
        horses = new GameObject[horseCount];
        // Parked horses stand 3 apart from x = 40 and spots stand 10 apart from x = 40. For
        // example, parked2 is at x = 43 and spot2 at x = 50.
        GameObject[] parked = new GameObject[horseCount], spots = new GameObject[horseCount];
        setup.horseArrow = new GameObject[horseCount];
        // All horses are made before any is wired, because each HorsePlay is given the whole
        // arrays and each MoveTowards targets the horse made before it.
        for (int i = 0; i < horseCount; i++)
        {
            horses[i] = Make("Horse" + (i + 1), -3 * i, 0, 0, true, false, setup.horseObject);
            horses[i].AddComponent<Animation>();
            setup.horseArrow[i] = Make("arrow" + (i + 1), 0, 0, 0, false, true, horses[i]);
            parked[i] = Make("parked" + (i + 1), 40 + 3 * i, 0, 0);
            spots[i] = Make("spot" + (i + 1), 40 + 10 * i, 0, 0);
        }
        for (int i = 0; i < horseCount; i++)
        {
            HorsePlay play = horses[i].AddComponent<HorsePlay>();
            play.horse = horses;
            play.parkedHorse = parked;
            play.destinationArray = spots;
            play.arrow = setup.horseArrow;
            play.destination = destination;
            play.truckDestination = truckDestination;
            play.joystick = setup.joyStick;
            MoveTowards follow = horses[i].AddComponent<MoveTowards>();
            // This builds a chain of followers: Horse1 walks to the destination, Horse2 follows
            // Horse1, and so on.
            follow.target = i == 0 ? destination.transform : horses[i - 1].transform;
            follow.speed = 2;
        }
        // On level 2 the truck arrow replaces the arrow assigned above.
        if (index == 2)
            setup.arrow = setup.truckarrow;
        // The first frame runs Start and then Update on every enabled behaviour whose object is
        // active.
        Engine.Frame(Frame);
    }

    /// <summary>
    /// When size is 0 the object gets no collider, so a raycast cannot hit it. Every object is
    /// placed at z = 0.
    /// </summary>
    GameObject Make(string name, float x, float y, float size, bool active = true, bool list = false, GameObject parent = null)
    {
        GameObject o = new GameObject(name);
        o.transform.position = new Vector3(x, y, 0);
        if (size > 0)
            o.AddComponent<Collider>().size = new Vector3(size, size, size);
        if (parent != null)
            o.transform.parent = parent.transform;
        // Active state is set after parenting. An active child of an inactive parent still counts
        // as hidden.
        o.SetActive(active);
        if (list)
            listed.Add(o);
        return o;
    }

    Transform[] Parts(string name, int count)
    {
        // Uses the truck field as the parent, so the truck must be made before Parts is called.
        return Enumerable.Range(0, count).Select(i => Make(name + i, 0, 0, 0, true, false, truck).transform).ToArray();
    }

    /// <summary>Carries out one typed command; those that touch the input run one frame after it.</summary>
    public void Do(string line)
    {
        // Empty entries are dropped, so a blank line or extra spaces give no words and fall to the
        // "" case.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            // Commands that return skip the frame. Those that break change the input and then run
            // one frame so the scripts see it.
            switch (w.Length == 0 ? "" : w[0])
            {
                case "set": PlayerPrefs.SetInt(w[1], int.Parse(w[2])); return;
                case "wait":
                    // The count is rounded: wait 0.1 gives Math.Round(3.0) = 3 frames, and wait
                    // 0.01 gives 0 frames.
                    for (int n = (int)Math.Round(float.Parse(w[1]) * 30); n > 0; n--)
                        Engine.Frame(Frame);
                    return;
                case "play": setup.btn_Play(); return;
                case "pause": setup.btn_Pause(); return;
                case "resume": setup.btn_Resume(); return;
                case "main": setup.btn_main(); return;
                case "next": setup.btn_next(); return;
                case "restart": setup.btn_restart(); return;
                // Only x is set. Rotation turns this into a steer of x × 20 when the PlayerPrefs
                // value "steering" is not 0.
                case "tilt": Input.acceleration = new Vector3(float.Parse(w[1]), 0, 0); return;
                case "rpm":
                    // The stub never changes rpm by itself, so the value stays until the next
                    // "rpm" command.
                    foreach (Transform wheel in car.wheels)
                        wheel.GetComponent<WheelCollider>().rpm = float.Parse(w[1]);
                    return;
                case "show": Show(); return;
                case "": return;
                // Frame clears keysDown at the end of the frame it runs, so GetKeyDown sees Escape
                // for exactly one frame.
                case "escape": Input.keysDown.Add(KeyCode.Escape); break;
                case "down":
                    // Two objects are named "joystick". Find returns the first one by creation
                    // order that is active in the hierarchy, so hidden buttons read as not
                    // showing.
                    GameObject pressed = GameObject.Find(w[1]);
                    if (pressed == null)
                    {
                        Console.WriteLine(w[1] + " is not showing");
                        return;
                    }
                    if (phone)
                        Input.touches.Add(new Touch { fingerId = fingers++, position = pressed.transform.position, phase = TouchPhase.Began });
                    Input.mousePosition = pressed.transform.position;
                    // On a phone the pointer moves but the mouse button stays up, so scripts that
                    // read the mouse do not also react to the press.
                    Input.mouseButton = !phone;
                    break;
                case "move":
                    Vector3 by = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
                    Input.mousePosition += by;
                    if (phone && Input.touchCount > 0)
                    {
                        // Touch is a class in the stub, so changing last changes the entry held in
                        // the list. Only the most recent finger is dragged.
                        Touch last = Input.touches[Input.touchCount - 1];
                        last.position = (Vector3)last.position + by;
                        last.phase = TouchPhase.Moved;
                    }
                    break;
                case "up":
                    Input.mouseButton = false;
                    // Every touch is marked Ended. They are removed after the frame that follows,
                    // so that frame still sees them end.
                    Input.touches.ForEach(t => t.phase = TouchPhase.Ended);
                    fingers = 0;
                    break;
                case "reach":
                    // While the truck is active, the truck arrives at its destination. Otherwise
                    // the horse at HorsePlay.reachCount arrives at the horse destination. Either
                    // way, OnTriggerEnter is called on the arriving object's behaviours.
                    bool driving = truck.activeInHierarchy;
                    GameObject arriving = driving ? truck : horses[HorsePlay.reachCount];
                    arriving.SendMessage("OnTriggerEnter", (driving ? truckDestination : destination).GetComponent<Collider>());
                    break;
                default: Console.WriteLine(Usage); return;
            }
            // The frame runs only for the commands that break out of the switch.
            Engine.Frame(Frame);
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine(Usage);
        }
    }

    void Show()
    {
        Console.WriteLine("paused " + setup.pauseActive + ", clock " + setup.timeText.text + ", time scale " + Time.timeScale);
        Console.WriteLine("showing: " + string.Join(", ", listed.Where(o => o.activeInHierarchy).Select(o => o.name)));
        // Truck details are printed only while the truck is active and its engine audio source has
        // been set.
        if (truck.activeInHierarchy && car.carIdle_audio != null)
        {
            IEnumerable<WheelCollider> wheels = car.wheels.Select(t => t.GetComponent<WheelCollider>());
            Console.WriteLine("truck: gear " + (car.isForwardGear ? "forward" : "reverse") + ", steer " + car.steer.ToString("0.##")
                + ", motor torque " + string.Join(" ", wheels.Select(c => c.motorTorque)) + ", brake torque "
                + string.Join(" ", wheels.Select(c => c.brakeTorque)) + ", speed " + car.currentSpeed + ", engine pitch "
                + car.carIdle_audio.pitch.ToString("0.##"));
            Console.WriteLine("sounds: engine " + (car.carIdle_audio.isPlaying ? "playing" : "silent") + ", horn "
                + car.carIdle_audio.oneShots.Count(c => c == car.hornSound) + " times");
        }
        else if (horses.Length > 0 && setup.horseObject.activeSelf)
            Console.WriteLine("leading " + horses[HorsePlay.reachCount].name + " at " + horses[HorsePlay.reachCount].transform.position);
        // A levelRequested of -1, as Engine.Load sets it, means no level has been asked for.
        Console.WriteLine("LevelOpen " + PlayerPrefs.GetInt("LevelOpen") + ", level loaded "
            + (Application.levelRequested < 0 ? "none" : Application.levelRequested.ToString()) + ", ads " + string.Join(" ", MelrovikAds.requested));
    }
}
