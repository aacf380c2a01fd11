// The alarm screens' UI namespace: RingtonePanelController and OWAlarm.UiController import it,
// and it holds no types of its own.
namespace OWAlarm.UI
{
}
