using I2.Loc; using UnityEngine;
class P{static void Main(){
System.IO.Directory.SetCurrentDirectory("/work/wt-core9/bin/Debug/net10.0");
var go=new GameObject("L"); var s=go.AddComponent<LanguageSource>(); LocalizationManager.AddSource(s);
foreach(var c in new[]{"en","zh-CN","zh-TW","ja","ru","ko"}){LocalizationManager.CurrentLanguageCode=c;
System.Console.WriteLine(c+": "+string.Format(LocalizationManager.GetTermTranslation("PassCondition"),5)+" | "+string.Format(LocalizationManager.GetTermTranslation("Day"),2)+" | 100"+LocalizationManager.GetTermTranslation("Gold")+" | "+LocalizationManager.GetTermTranslation("Next Time"));}}}
