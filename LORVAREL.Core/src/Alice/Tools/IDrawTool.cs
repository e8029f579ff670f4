using LORVAREL.Core.Alice.Commands;
using LORVAREL.Core.Alice.Materials;

namespace LORVAREL.Core.Alice.Tools
{
	/// <summary>
	/// <para>Stellt ein Werkzeug dar, das von einzelnen Interfacemechanismen, 
	/// wie Mausklicks und -bewegungen, benutzt werden kann, um auf einer Zeichung 
	/// Element zu erstellen, zu ändern oder zu entfernen. </para>
	/// <para>Ein solches Werkzeug ist nutzlos, es muss aber zu einer grafischen 
	/// Oberfläche gebunden werden, die von Aktionen des Benutzers diese Events hier auslöst. 
	/// Ebenfalls wird <see cref="DrawPreview(ICanvas)"/> benötigt, um den Stand des Elements 
	/// am Bildschirm anzuzeigen.</para>
	/// <para>Ein Werkzeug ist zustandsbasiert: Alle mausbasierten Aufrufe hängen von diesem 
	/// Status ab, um Entscheidungen über ihre weitere Behandlung zu treffen. Bewegt sich 
	/// die Maus ohne, dass die linke Taste gedrückt ist, so wird die Position dennoch 
	/// aktualisiert.</para>
	/// </summary>
	public interface IDrawTool
	{
		/// <summary>
		/// <para>Beschreibt den wichtigsten Parameter des Werkzeugs. In einigen 
		/// Implmentierungen der Oberfläche wird dieser Parameter als Text im Hintergrund 
		/// und in kleinem Druck angezeigt.</para>
		/// <para>Im Zweifelsfall werden gleichartige Werkzeuge an der 
		/// <see cref="Normalize"/>-Minimaloption scheitern, da sie nur bei gleichem 
		/// ID gleichartige Ergebnisse liefern.</para>
		/// <para>Implementierende Klassen sollten ihre Objekte vor der Zurückgabe 
		/// klonen.</para>
		/// </summary>
		string ID { get; }

		/// <summary>
		/// <para>Umrechnungsfaktor zwischen der Pixelposition auf der Zeichenfläche 
		/// und der gelieferten Koordinaten. Ein Wert von 100 bewirkt eine Umrechnung 
		/// von hundertfachen Zoom in eine Maximalauflösung einer konstruierten 
		/// Zeichnung, wobei dem genutzten Gerät jedoch 1px/Koordinaten-einheit 
		/// entsteht. Dieser Wert spiegelt somit den Betrag, in dem das genutzte 
		/// Anzeigegerät vergrößert wird und stellt somit sicher, dass das Ergebnis 
		/// präzise angezeigt hätte werden können.</para>
		/// <para>Gerade bei Gleitkommaberechnungen kann es sonst dazu kommen, dass 
		/// Werte nicht exakt so übereinstimmen wie erwartet, für den Benutzer aber kaum 
		/// erkennbar sind. Ein solches (bereits bearbeitetes) Element würde sich anders 
		/// verhalten wie das neu erstellte (erste) Element, etwa bei geschachtelten 
		/// Formen.</para>
		/// <para>Dieements sind aber immer für eine bestimmte Auflösungskapazität gedacht. 
		/// Wird diese von einem neuen Element gesprengt, dann wird das Zielelement 
		/// auf die Ergebnisintegrität pochen und das Ergebnis (des ersten Elements) 
		/// mit einer ausreichend hohen Normalisierung erzeugen.</para>
		/// <para>Die Erfahrung hat gezeigt, dass <see cref="float"/>, wie sie hier 
		/// genutzt werden, bereits bei einem Zoomfaktor 2000, was bei 500 px breiter 
		/// Zeichenfläche einer 1.000.000 px breiten Konstruktionszeichnung entsprechen 
		/// würde, verhindern, dass zwei sich berührende Linien, die durch zwei parallele 
		/// bis antiparallele Koordinaten definiert sind, nicht überlappungsfrei gezeichnet 
		/// werden. Das liegt zwar daran, dass die Eingabewerte ohnehin abgerundet werden, 
		/// doch können in anderen Umgebungen (nicht im jetzigen Kontext), wo die 
		/// Interface keine absolut glatten Koordinaten liefern, kann es dennoch auftreten, 
		/// dass diese Fehler im Pixelbereich ein falsches Ergebnis liefern. Daher ist es 
		/// wichtig, diesen Wert nur so hoch zu wählen, dass alle erwarteten Eingaben 
		/// genau bleiben.</para>
		/// <para>Die <b>Minimalnormalisierung</b> muss zumeist mit einem Minimalwert von 
		/// 100 einhergehen. Die Elemente sind nicht dafür ausgelegt, mit niedrigeren 
		/// Werten klarzukommen. Die <b>Maximalnormalisierung</b> sollte einen Wert von 
		/// 100 000, also 100 µm Ungenauigkeit, nicht unterschreiten.</para>
		/// <para><b>Niemals Potenzen von 10 nutzen!</b> Diese lassen Floats besonders viele 
		/// Rundungsuneindeutigkeiten erzeugen.</para>
		/// </summary>
		float Normalize { get; set; }

		/// <summary>
		/// Von <see cref="UnitValue"/> beschriebene Menge.
		/// </summary>
		string UnitType { get; set; }
		/// <summary>
		/// <para>Einstellung zugeschnitten auf den typischen dimensionalen Gebrauch 
		/// der jeweiligen Maße. Der absolute <see cref="Normalize"/>-Wert entspricht in 
		/// diesem Fall einfach dieser Länge geteilt durch die minimale Auflösungsbreite 
		/// <see cref="DrawPoint.minWidth"/>. Es ergibt sich ein fixierter Zusammenhang 
		/// über das Meter.</para>
		/// <para>Diese Einstellung ist vorrangig, und kann auch gesetzt werden, während 
		/// sich ein Element in Arbeit befindet.</para>
		/// </summary>
		float UnitValue { get; set; }

		/// <summary>
		/// Sollte eigentlich eine <see cref="IAnalyzedObserver"/> sein, das hier 
		/// zeigt aber nur an, ob die vollständige Erstellung des Objekts erreicht 
		/// wurde.
		/// </summary>
		bool Finished { get; }

		/// <summary>
		/// Ob auch HasPreview korrekt implementiert wurde. Nicht jedes Element kann 
		/// hier Sinnvolles liefern.
		/// </summary>
		bool HasPreview { get; }

		/// <summary>
		/// Touch calls are expected in the order Down, Move, Up. Move can also arrive without a
		/// preceding Down, and then only updates the tracked position.
		/// </summary>
		void TouchDown( float x, float y );
		/// <summary>
		/// The tool's state decides whether a move edits the element in progress or only updates
		/// the position.
		/// </summary>
		void TouchMove( float x, float y );
		/// <summary>
		/// Finishing a gesture here can set Finished, depending on the tool.
		/// </summary>
		void TouchUp( float x, float y );

		/// <summary>
		/// Draws the element as it currently stands, before it is committed. Only meaningful when
		/// HasPreview is true.
		/// </summary>
		void DrawPreview( ICanvas canvas );
		/// <summary>
		/// Returns false when there is no step to undo, so the caller can keep its undo control in
		/// step.
		/// </summary>
		bool Undo();
		/// <summary>
		/// Returns false when there is nothing to redo.
		/// </summary>
		bool Redo();

		/// <summary>
		/// Turns the tool's result into a command that can be replayed on a drawing independently
		/// of this tool instance.
		/// </summary>
		IDrawCommand ToCommand();
	}
}
