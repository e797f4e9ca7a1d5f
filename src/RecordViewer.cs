/*
 * Shows one Record on a UI panel. It writes the text fields, builds an ordinal place label, fills
 * three stat sliders from the record's part ids, and places a slowly turning copy of the record's
 * car on a display point. Each UpdateRecordInfo call replaces the previous car and its shadow, and
 * back removes them.
 */
using UnityEngine;

public class RecordViewer : MonoBehaviour
{
    public SpriteText name;
    public SpriteText bestLap;
    public SpriteText date;
    public SpriteText time;
    public SpriteText pos;
    public GameObject[] listaDeCarros;
    public GameObject carroMontado;
    public GameObject pontoDoCarro;
    acelera acc;
    public UISlider grip;
    public UISlider handling;
    public UISlider speed;

    public void UpdateRecordInfo(Record record)
    {
        bool isPlayer = record.IsPlayer();
        name.Text = record.GetName();
        bestLap.Text = record.GetScore();
        date.Text = record.GetDateInsert();
        time.Text = record.GetHourInsert();

        // 11, 12 and 13 take "th" even though they end in 1, 2 and 3, and so do 111, 112, 113 and
        // the like, whose tens digit is 1.
        switch (record.GetPosition())
        {
            case "11":
            case "12":
            case "13":
                pos.Text = record.GetPosition() + "th PLACE";
                break;
            default:
                // Non-teen numbers go by the last digit: 101 gives 101 % 100 / 10 = 0, so 101 % 10
                // = 1 picks "st". int.Parse throws on non-numeric text.
                int position = int.Parse(record.GetPosition());
                switch (position % 100 / 10 == 1 ? 0 : position % 10)
                {
                    case 1:
                        pos.Text = record.GetPosition() + "st PLACE";
                        break;
                    case 2:
                        pos.Text = record.GetPosition() + "nd PLACE";
                        break;
                    case 3:
                        pos.Text = record.GetPosition() + "rd PLACE";
                        break;
                    default:
                        pos.Text = record.GetPosition() + "th PLACE";
                        break;
                }
                break;
        }

        // Carga parâmetros 
        float tire = record.GetTireId();
        float chassi = record.GetChassiId();
        float carID = record.GetCarId();
        float engine = record.GetEngineId();


        // All operands are floats, so nothing truncates: chassi 2, engine 1 and car id 3 give (1 +
        // 1 + 1) / 8 / 1.4 + 3/35, about 0.27 + 0.09 = 0.35.
        speed.Value = (1 + (chassi / 2) + engine) / 8 / 1.4f + carID / 35;
        handling.Value = (1 + (chassi) + (engine / 2)) / 8 / 1.4f + carID / 35;
        // Grip also adds entries 5 and 6 of MainScript.Equipamentos, which come from global state
        // and not from the record.
        grip.Value = (1 + chassi + tire + tire + (MainScript.Equipamentos[5] / 2) + (MainScript.Equipamentos[6] / 2)) / 15;

        this.IntanciaCar(record.GetCarId(), record.GetTireId());
    }
    void IntanciaCar(int carID, int rodaID)
    {
        if (acc)
        {
            Destroy(acc.sombra);
        }
        Destroy(carroMontado);
        // carID indexes listaDeCarros directly, so it must lie within that array.
        carroMontado = (GameObject)Instantiate(listaDeCarros[carID], pontoDoCarro.transform.position, pontoDoCarro.transform.localRotation);
        // Kinematic so physics does not move the display car, and parenting keeps it on the
        // display point.
        carroMontado.rigidbody.isKinematic = true;
        carroMontado.transform.parent = pontoDoCarro.transform;
        acc = carroMontado.GetComponent<acelera>();
        acc.onlinemode = true;
        acc.player = true;
        acc.CriarRodas(rodaID);
    }

    private void Update()
    {
        if (carroMontado)
        {
            carroMontado.transform.RotateAround(pontoDoCarro.transform.up, Time.deltaTime / 6f);
        }
    }

    public void back()
    {
        if (acc)
        {
            Destroy(acc.sombra);
        }
        Destroy(carroMontado);
    }
}
