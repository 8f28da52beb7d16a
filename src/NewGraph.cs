using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Bar graph with one bar per frequency and y-axis labels and dashes sized from PlotHeight.
/// </summary>
public class NewGraph : MonoBehaviour {
  public GraphBar barPrefab;
  public List<GraphBar> bars = new List<GraphBar>();

  // Updates based on the value of plotheight*yscreenres.
  // I.E. if plothgiht is 0.5, and screen height has 1080 pixels, the chart
  // height is .5*1080=540.
  private float chartHeight;

  // Max magnitude last used to scale the graph. When NormalizePlot is on,
  // the y-axis labels depend on it, so they are only relabelled when the
  // max magnitude passed in differs from this saved value.
  private float savedMaxMag;

  [SerializeField] private GameObject uiCanvas;
  [SerializeField] private RectTransform canvasForLabel;
  [SerializeField] private RectTransform canvasForDash;
  [SerializeField] private RectTransform labelTemplateY;
  [SerializeField] private RectTransform dashTemplateY;
  private RectTransform[] labelYArr = Array.Empty<RectTransform>();
  private RectTransform[] dashYArr = Array.Empty<RectTransform>();

  // Determining when to create new graph because screen resolution changed.
  private int prevScreenWidth;
  private int prevScreenHeight;

  void Start() {
    GlobalEventManager.OnFreqsChanged += OnFreqsChanged;
    GlobalEventManager.OnScreenResolutionChanged += OnScreenResolutionChanged;
    GlobalEventManager.OnPlotHeightChanged += OnPlotHeightChanged;
    GlobalEventManager.OnNumYLabelsChanged += CreateLabelsAndDashes;
    // Builds labels and bars at once; prevScreenWidth is still 0 here, so dash widths are wrong
    // until Update sees the resolution.
    OnFreqsChanged();
  }

  // Update is called once per frame
  void Update() {
    // We don't want to create a new graph every single frame so we measure screen resolution every
    // frame.
    if (prevScreenWidth != Screen.width || prevScreenHeight != Screen.height) {
      prevScreenWidth = Screen.width;
      prevScreenHeight = Screen.height;
      GlobalEventManager.OnScreenResolutionChanged?.Invoke();
    }
  }

  // Called when PlayerPreferences.sharedInstance.FreqsToUse gets changed
  public void OnFreqsChanged() {
    // Make new Y-axis labels and dashes.
    CreateLabelsAndDashes(PlayerPreferences.sharedInstance.NumPlotYLabels);

    // First, delete old ones and clear list
    foreach (Transform currBar in transform) {
      if (currBar.TryGetComponent<GraphBar>(out GraphBar b)) {
        Destroy(b.gameObject);
      }
    }
    bars.Clear();
    // Then make new ones
    for (int i = 0;i < PlayerPreferences.sharedInstance.NumFreqs;i++) {
      GraphBar newBar = Instantiate(barPrefab, transform);
      RectTransform currBarTransform = newBar.Bar.GetComponent<RectTransform>();
      // New bars start at zero height until the first UpdateGraph.
      currBarTransform.sizeDelta = new Vector2(currBarTransform.sizeDelta.x, 0);
      if (PlayerPreferences.sharedInstance.PlotMusicalNotes) {
        newBar.Label.GetComponent<TextMeshProUGUI>().SetText(
            PlayerPreferences.sharedInstance.NoteNamesUsed[i] + "\n" +
            Mathf.Round(PlayerPreferences.sharedInstance.FreqsToUse[i]));
      } else {
        newBar.Label.GetComponent<TextMeshProUGUI>().SetText(
            "  " + "\n" + Mathf.Round(PlayerPreferences.sharedInstance.FreqsToUse[i]));
      }
      bars.Add(newBar);
    }
  }
  // Actually updating the graph.
  public void UpdateGraph(float[] vals, float maxMag = 1f) {
    // Uses the CanvasScaler reference height, not the real screen height, e.g. 0.5 * 1080 = 540
    // units.
    chartHeight = PlayerPreferences.sharedInstance.PlotHeight *
                  uiCanvas.GetComponent<CanvasScaler>().referenceResolution.y;
    // vals must not be longer than bars, or bars[i] throws; maxMag of zero gives infinite or NaN
    // heights.
    for (int i = 0;i < vals.Length;i++) {
      RectTransform barTrans = bars[i].Bar.GetComponent<RectTransform>();
      barTrans.sizeDelta = new Vector2(barTrans.sizeDelta.x, chartHeight * vals[i] / maxMag);
      // Color lerping
      bars[i].Bar.GetComponent<Image>().color =
          new Color(1 - vals[i] / maxMag, vals[i] / maxMag, 0, 1f);
    }
    // Only change the Y-axis labels when the max magnitude changes
    if (savedMaxMag != maxMag) {
      savedMaxMag = maxMag;
      RelabelGraph();
    }
  }

  /// <summary>
  /// Evenly spaced SPL value; e.g. min 40, max 100, 6 labels, index 3 gives 40 + 3*60/6 = 70.
  /// </summary>
  public float GetYLabelVal(int yLabelIndex, int numYLabels) {
    float minSPL = PlayerPreferences.sharedInstance.MinSPLToPlot;
    float maxSPL;
    if (PlayerPreferences.sharedInstance.NormalizePlot) {
      // When normalized, the top of the axis is savedMaxMag above the minimum SPL.
      maxSPL = savedMaxMag + PlayerPreferences.sharedInstance.MinSPLToPlot;

    } else {
      maxSPL = PlayerPreferences.sharedInstance.MaxSPLToPlot;
    }
    float dif = maxSPL - minSPL;
    return minSPL + (float)yLabelIndex * dif / numYLabels;
  }

  // Called when number of y labels in graph is changed.
  public void CreateLabelsAndDashes(int numYLabels) {
    chartHeight = PlayerPreferences.sharedInstance.PlotHeight *
                  uiCanvas.GetComponent<CanvasScaler>().referenceResolution.y;
    // Destroy old ones
    foreach (RectTransform currLabel in labelYArr) {
      Destroy(currLabel.gameObject);
    }
    foreach (RectTransform currDash in dashYArr) {
      Destroy(currDash.gameObject);
    }
    labelYArr = new RectTransform[numYLabels];
    dashYArr = new RectTransform[numYLabels];
    // Labels run 1..numYLabels, so none sits at zero and the top one is at chartHeight.
    for (int i = 1;i <= numYLabels;i++) {
      RectTransform labelNewY = Instantiate(labelTemplateY);
      labelNewY.SetParent(canvasForLabel);
      labelNewY.gameObject.SetActive(true);
      float labelPosY = (float)i * chartHeight / numYLabels;
      labelNewY.anchoredPosition = new Vector2(0, labelPosY);
      // Font size grows with the screen width
      labelNewY.GetComponent<TextMeshProUGUI>().fontSize =
          18f + Mathf.Max(0f, 18f * (Screen.width - 2000) / 2000f);
      labelNewY.GetComponent<TextMeshProUGUI>().text = GetYLabelVal(i, numYLabels).ToString("F0");
      labelYArr[i - 1] = labelNewY;

      // Horizontal dashes
      RectTransform dashNewY = Instantiate(dashTemplateY);
      // Dashes are parented to the label canvas, not canvasForDash.
      dashNewY.SetParent(canvasForLabel);
      dashNewY.gameObject.SetActive(true);
      float labelPosX = DefaultSettings.sharedInstance.graphYLabelWidth;
      dashNewY.anchoredPosition = new Vector2(labelPosX, labelPosY);
      // Width uses pixels from prevScreenWidth while positions use reference-resolution units.
      dashNewY.sizeDelta = new Vector2(GetScreenWidth() - labelPosX, dashNewY.sizeDelta.y);
      dashYArr[i - 1] = dashNewY;
    }
  }

  // Called when the max magnitude used by the graph changes
  public void RelabelGraph() {
    // Assumes labelYArr was built with the current NumPlotYLabels; otherwise the index is out of
    // range.
    int numYLabels = PlayerPreferences.sharedInstance.NumPlotYLabels;
    for (int i = 1;i <= numYLabels;i++) {
      labelYArr[i - 1].GetComponent<TextMeshProUGUI>().text = GetYLabelVal(i, numYLabels).ToString("F0");
    }
  }

  // Called when PlotHeight changes
  public void OnPlotHeightChanged(float newPlotHeight) {
    chartHeight = newPlotHeight * uiCanvas.GetComponent<CanvasScaler>().referenceResolution.y;
    int numYLabels = PlayerPreferences.sharedInstance.NumPlotYLabels;
    for (int i = 1;i <= numYLabels;i++) {
      RectTransform yLabel = labelYArr[i - 1];
      float newPosY = (float)i * chartHeight / numYLabels;
      yLabel.anchoredPosition = new Vector2(0, newPosY);
      RectTransform dashNewY = dashYArr[i - 1];
      dashNewY.anchoredPosition = new Vector2(dashNewY.anchoredPosition.x, newPosY);
    }
  }
  // Screen resolution related functions

  private void OnScreenResolutionChanged() {
    int numYLabels = PlayerPreferences.sharedInstance.NumPlotYLabels;
    for (int i = 1;i <= numYLabels;i++) {
      RectTransform dashNewY = dashYArr[i - 1];
      float labelPosX = DefaultSettings.sharedInstance.graphYLabelWidth;
      dashNewY.sizeDelta = new Vector2(GetScreenWidth() - labelPosX, dashNewY.sizeDelta.y);
    }
  }
  public float GetScreenWidth() { return prevScreenWidth; }
}
