/*
 * Runs a track selection screen: it shows the chosen track's best time, medal and lock state,
 * builds a turning preview of the track from prefab pieces, and moves on to the race, records or
 * menu scene through the loading scene. The static numerodapista keeps the chosen track across
 * scene loads and is added to the category offset to index MainScript's per-track arrays.
 * GeraPista, MataPista, GravaPista and CarregaPista are requests: next and prev set GeraPista, and
 * Update serves the first flag that is set and clears it. A preview is built by chaining pieces,
 * with this object's own transform as the cursor.
 */
using UnityEngine;

public class TrackLoad : MonoBehaviour
{


    public GameObject Paidetodos;
    public bool GeraPista;
    public bool MataPista;
    public bool GravaPista;
    public bool CarregaPista;
    public int[] pistavec;
    public GameObject[] pecas;
    public int indextrack = 0;
    public GameObject[] pecascolocadas;
    public Quaternion rotatione;
    public Vector3 positione;
    public string[] Pistas;
    public bool[] pistaDesbloqueada;
    public GameObject botaoRace;
    public GameObject lockedText;
    bool aready;
    public Transform largadapivo;
    /// <summary>
    /// Holds the "joint2" detached by the most recent piece 10, so MataPistaF can destroy it after
    /// the pieces.
    /// </summary>
    Transform child;
    /// <summary>
    /// Static, so the chosen track survives scene loads; run resets it to 0.
    /// </summary>
    public static int numerodapista = 0;
    public Transform centro;
    public SpriteText bestTime;
    public int dificuldadeindexajust;
    public GameObject setas;
    public GameObject[] moedas;

    Transform paidasMoedas;
    GameObject setaNext;
    GameObject setaPrev;

    public string Pistanome = "Nova1";
    public Vector3 angulo = Vector3.zero;
    Vector3 posicaoinicial = new Vector3(0, 0, 0);
    Vector3 rotacaoinicial = new Vector3(0, 0, 0);

    public static int peca = 1;

    string formata(float a)
    {
        // Splits seconds into minutes, seconds and hundredths and pads the last two: 65.5 gives m
        // 1, s 5, t 50 and "1:05.50".
        int totalSegundos = Mathf.FloorToInt(a);

        int m = totalSegundos / 60;
        int s = (totalSegundos % 60);
        int t = Mathf.FloorToInt((a - totalSegundos) * 100);


        string secText = (s < 10 ? "0" : "") + s;

        string tmillText = (t < 10 ? "0" : "") + t;

        return m + ":" + secText + "." + tmillText;
    }

    void Start()
    {
        // Category offset added to the track index for every lookup in MelhoresTempos, Colocacoes
        // and cenasGameplay.
        dificuldadeindexajust = MainScript.categoriaAjuste;

        setaNext = setas.transform.FindChild("next").gameObject;
        setaPrev = setas.transform.FindChild("prev").gameObject;

        if (bestTime)
        {
            bestTime.Text = HTRUtils.FmtTime(MainScript.MelhoresTempos[dificuldadeindexajust + numerodapista]);
        }

        if (numerodapista == 0)
        {
            setaPrev.SetActiveRecursively(false);
        }

        if (numerodapista == Pistas.Length - 1)
        {
            setaNext.SetActiveRecursively(false);
        }

        paidasMoedas = null;

        // Ajusta Podium
        if (moedas.Length > 0)
        {
            paidasMoedas = moedas[0].transform.parent;
            // Turning the parent off recursively and then back on by itself hides every medal but
            // keeps the parent active, so a single medal can then be switched on.
            paidasMoedas.gameObject.SetActiveRecursively(false);
            paidasMoedas.gameObject.active = true;

            int colocacao = MainScript.Colocacoes[dificuldadeindexajust + numerodapista] - 1;
            // A placement of 1 to 3 lights moedas[0] to moedas[2]; a stored 0 gives -1 and falls
            // back to moedas[3].
            moedas[colocacao >= 0 ? colocacao : 3].active = true;
        }

        // Ajusta pos do mapa a ser selecionado
        pistaDesbloqueada = new bool[Pistas.Length];

        // Track i from 1 on unlocks when the track before it in the same category has placement 1;
        // with offset 5, track 2 checks Colocacoes[6].
        for (int i = 1; i < pistaDesbloqueada.Length; i++)
        {
            pistaDesbloqueada[i] = MainScript.Colocacoes[dificuldadeindexajust + i - 1] == 1;
        }

        if (dificuldadeindexajust == 0 || moedas.Length == 0)
        {
            pistaDesbloqueada[0] = true;
        }
        else
        {
            // The first track of a later category depends on the entry just before the category's
            // offset, so with offset 5 it checks Colocacoes[4].
            pistaDesbloqueada[0] = MainScript.Colocacoes[dificuldadeindexajust - 1] == 1;
        }
        // numerodapista is kept when the records screen sends the player back to this track. The
        // records browser (no medals) locks none, as next and prev show.
        bool desbloqueada = moedas.Length == 0 || pistaDesbloqueada[numerodapista];
        botaoRace.SetActiveRecursively(desbloqueada);

        if (lockedText)
        {
            lockedText.SetActiveRecursively(!desbloqueada);
        }
    }

    void GeraPistaM(int indicedaspistas)
    {
        GeraPista = false;
        aready = true;
        float maiorx = 0;
        float menorx = 0;
        float maiorz = 0;
        float menorz = 0;
        if (Paidetodos)
        {
            Paidetodos.transform.position = largadapivo.transform.position;
        }
        else
        {  Paidetodos = new GameObject("Paidetodos"); }
        // The layout string becomes indices into pecas, one per piece; pecascolocadas must be at
        // least as long.
        pistavec = PlayerPrefsX.ConvertStringtoIntArray(Pistas[indicedaspistas]);
        positione = this.transform.position;
        rotatione = this.transform.rotation;

        for (int i = 0; i < pistavec.Length; i++)
        {
            // Null entries in pecas are skipped, which leaves that slot of pecascolocadas
            // untouched and the cursor where it was.
            if (pecas[pistavec[i]])
            {
                pecascolocadas[i] = (GameObject)Instantiate(pecas[pistavec[i]], positione, rotatione);
                pecascolocadas[i].name = pecascolocadas[i].name + i;
                // Piece 10 moves its "joint2" child to the scene root, at the origin with zero
                // rotation.
                if (pistavec[i] == 10)
                {
                    child = pecascolocadas[i].transform.FindChild("joint2").transform;
                    child.transform.parent = null;
                    child.position = Vector3.zero;
                    child.transform.rotation = Quaternion.Euler(rotacaoinicial);
                    positione = pecascolocadas[i].transform.FindChild("locator1").transform.position;

                }
                // Bounds start at 0, so the box always contains the origin; pieces spanning x 0 to
                // 40 and z -10 to 30 put centro at (20, 0, 10).
                if (pecascolocadas[i].transform.position.x > maiorx)
                {
                    maiorx = pecascolocadas[i].transform.position.x;
                }
                if (pecascolocadas[i].transform.position.x < menorx)
                {
                    menorx = pecascolocadas[i].transform.position.x;
                }
                if (pecascolocadas[i].transform.position.z > maiorz)
                {
                    maiorz = pecascolocadas[i].transform.position.z;
                }
                if (pecascolocadas[i].transform.position.z < menorz)
                {
                    menorz = pecascolocadas[i].transform.position.z;
                }
                // Moving the cursor to this piece's "locator1" makes the next piece start where
                // this one ends.
                positione = pecascolocadas[i].transform.Find("locator1").transform.position;
                if (pecascolocadas[i].transform.Find("locator1") != null)
                {

                    angulo = pecascolocadas[i].transform.Find("locator1").transform.rotation.eulerAngles;
                    rotatione = Quaternion.Euler(angulo);
                }
                this.transform.position = positione;
                this.transform.rotation = rotatione;
                // Parenting each piece under Paidetodos lets MataPistaF remove them all with one
                // more destroy.
                pecascolocadas[i].transform.parent = Paidetodos.transform;
            }
        }

        centro.position = new Vector3((maiorx + menorx) / 2, 0, (maiorz + menorz) / 2);
    }

    void MataPistaF()
    {

        MataPista = false;
        aready = false;
        positione = largadapivo.transform.position;
        this.transform.rotation = Quaternion.Euler(Vector3.zero);
        this.transform.position = largadapivo.transform.position;
        // Walks the layout of the last build, so it must run before pistavec is replaced; that is
        // why loading tears down before CarregaPistaF.
        for (int i = 0; i < pistavec.Length; i++)
        {
            if (pecas[pistavec[i]])
            {
                DestroyImmediate(pecascolocadas[i]);
            }
        }
        // DestroyImmediate takes effect at once, so the check below already sees Paidetodos as
        // gone and creates an empty parent for the next build.
        DestroyImmediate(Paidetodos);

        if (child)
        {
            DestroyImmediate(child.gameObject);
        }



        if (!Paidetodos)
        {
            Paidetodos = new GameObject("Paidetodos");
        }

    }

    void GravaPistaF()
    {
        GravaPista = false;
        // Saves the layout last built or loaded under the key Pistanome.
        PlayerPrefsX.SetIntArray(Pistanome, pistavec);
    }

    void CarregaPistaF()
    {
        CarregaPista = false;
        if (PlayerPrefs.HasKey(Pistanome))
        {
            pistavec = PlayerPrefsX.GetIntArray(Pistanome);
            // GeraPistaM reads the entry shown, so the loaded layout takes its place.
            Pistas[numerodapista] = string.Join("|", pistavec);
        }
    }

    void Update()
    {
        // Gera / Mata / Grava / Carrega
        if (GravaPista)
        {
            GravaPistaF();
            return;
        }
        else if (CarregaPista)
        {
            // Loading tears down the old track, reads the saved layout into the entry of track
            // numerodapista, then builds it.
            MataPistaF();
            CarregaPistaF();
            GeraPistaM(numerodapista);
        }
        else if (GeraPista)
        {
            MataPistaF();
            GeraPistaM(numerodapista);
            return;
        }
        else if (MataPista)
        {
            MataPistaF();
            return;
        }

        if (centro)
        {
            centro.transform.RotateAroundLocal(Vector3.up, Time.deltaTime / 5);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            back();
        }
    }

    private void next()
    {
        if (paidasMoedas != null)
        {
            paidasMoedas.gameObject.SetActiveRecursively(false);
            paidasMoedas.gameObject.active = true;
        }

        if (numerodapista + 1 < Pistas.Length)
        {
            numerodapista++;
        }

        if (numerodapista + 1 == Pistas.Length)
        {
            setaNext.SetActiveRecursively(false);
        }

        setaPrev.SetActiveRecursively(true);

        if (moedas.Length > 0)
        {
            bestTime.Text = HTRUtils.FmtTime(MainScript.MelhoresTempos[dificuldadeindexajust + numerodapista]);

            int colocacao = MainScript.Colocacoes[dificuldadeindexajust + numerodapista] - 1;
            moedas[colocacao >= 0 ? colocacao : 3].active = true;

            botaoRace.SetActiveRecursively(pistaDesbloqueada[numerodapista]);

            lockedText.SetActiveRecursively(!pistaDesbloqueada[numerodapista]);
        }

        // Only queues the rebuild; Update tears down the old preview and builds the new one on the
        // next frame.
        GeraPista = true;
    }

    private void prev()
    {
        if (paidasMoedas != null)
        {
            paidasMoedas.gameObject.SetActiveRecursively(false);
            paidasMoedas.gameObject.active = true;
        }

        if (numerodapista > 0)
        {
            numerodapista--;
        }

        if (numerodapista == 0)
        {
            setaPrev.SetActiveRecursively(false);
        }

        setaNext.SetActiveRecursively(true);

        if (moedas.Length > 0)
        {
            bestTime.Text = HTRUtils.FmtTime(MainScript.MelhoresTempos[dificuldadeindexajust + numerodapista]);

            int colocacao = MainScript.Colocacoes[dificuldadeindexajust + numerodapista] - 1;
            moedas[colocacao >= 0 ? colocacao : 3].active = true;

            botaoRace.SetActiveRecursively(pistaDesbloqueada[numerodapista]);

            lockedText.SetActiveRecursively(!pistaDesbloqueada[numerodapista]);
        }

        GeraPista = true;
    }

    private void back()
    {
        if (paidasMoedas != null)
        {
            MenuInicial.painelInicial = "RACE";
        }
        else
        {
            MenuInicial.painelInicial = "RECORDS";
        }

        LoadingManager.nextLevel = "Menu";

        Application.LoadLevel(MainScript.loading);
    }

    private void run()
    {
        LoadingManager.nextLevel = MainScript.cenasGameplay[numerodapista + dificuldadeindexajust];
        // Resetting numerodapista here makes the next visit to this screen start at the first
        // track, while ViewRecords keeps it.
        numerodapista = 0;
        Application.LoadLevel(MainScript.loading);
    }

    private void ViewRecords()
    {
        NetworkRecordsView.trackName = MainScript.cenasGameplay[numerodapista + dificuldadeindexajust];
        NetworkRecordsView.bestLap = null;

        LoadingManager.nextLevel = "Records";
        Application.LoadLevel(MainScript.loading);
    }
}
