/* Stand-in für uxtheme.dll: unter Linux/Mono gibt es kein Visual-Styles-Theming.
   Theme.DarkScrollbars ruft SetWindowTheme ohne try auf; ohne diese Bibliothek
   bricht das Hauptfenster mit DllNotFoundException ab. Der DalbeRio-Build baut
   die Datei mit gcc als libuxtheme.so neben DalbeRio.exe (nur außerhalb Windows).
   Die Scrollbalken behalten ihr Standard-Aussehen; der Aufruf meldet S_OK. */
int SetWindowTheme(void *hwnd, const void *subAppName, const void *subIdList)
{
    (void)hwnd; (void)subAppName; (void)subIdList;
    return 0; /* S_OK */
}
