/*
 * Stands in for SteamworksWrapper, the native bridge to the Steam client that DalreDor.cs
 * P/Invokes (built by stubs/Stubs.csproj with gcc into libSteamworksWrapper.so).
 *
 * It plays a signed-in store account: init succeeds, the user id is non-zero, achievements are
 * set, read and cleared, stats are stored, leaderboards are found by name (made on first use) and
 * keep the best score (DalreDor uploads keep-best only). Every result
 * goes back through its callback on the next RunCallbacks, as Steam's callbacks do. The overlays
 * print what they would show and return true. No network.
 *
 * State lives in a text file beside the PlayerPrefs file: getenv("PLAYERPREFS_FILE") + ".steam",
 * default $HOME/.config/headless-player/playerprefs.txt.steam. It is read at init and written at
 * every achievement change, StoreStats and score upload. Lines:
 *   achievement NAME
 *   score VALUE NAME
 *
 * Marshalling (DalreDor's DllImports, cdecl): C# bool is a 4-byte BOOL (int here), strings are
 * ANSI char*, ulong is uint64_t, delegates are function pointers.
 */

#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define EXPORT __attribute__((visibility("default")))

/* The account the stand-in is signed in as (a SteamID64: individual account 1). */
#define USER_STEAM_ID 76561197960265729ULL
/* Leaderboard handles are this plus the board's index; 0 is never a valid handle. */
#define LEADERBOARD_HANDLE_BASE 1000ULL

typedef void (*RequestStatsCallback)(void);
typedef void (*StoreStatsCallback)(int success);
typedef void (*LeaderboardFindResultCallback)(int success, uint64_t leaderboardId);
typedef void (*UploadLeaderboardScoreCallback)(int success);

typedef struct
{
	char *name;
	int hasScore;
	int score;
} Leaderboard;

typedef enum
{
	PENDING_STATS,
	PENDING_STORE,
	PENDING_FIND,
	PENDING_UPLOAD
} PendingKind;

typedef struct
{
	PendingKind kind;
	void *callback;
	int success;
	uint64_t handle;
} Pending;

static int m_initialized = 0;
static char m_statePath[4096];

static char **m_achievements = NULL;
static int m_achievementCount = 0;

static Leaderboard *m_boards = NULL;
static int m_boardCount = 0;

static Pending *m_pending = NULL;
static int m_pendingCount = 0;
static int m_pendingCapacity = 0;

static char *CopyString(const char *text)
{
	size_t length = strlen(text);
	char *copy = malloc(length + 1);
	if(copy != NULL)
	{
		memcpy(copy, text, length + 1);
	}
	return copy;
}

static void ClearState(void)
{
	int i;
	for(i = 0; i < m_achievementCount; i++)
	{
		free(m_achievements[i]);
	}
	free(m_achievements);
	m_achievements = NULL;
	m_achievementCount = 0;

	for(i = 0; i < m_boardCount; i++)
	{
		free(m_boards[i].name);
	}
	free(m_boards);
	m_boards = NULL;
	m_boardCount = 0;

	m_pendingCount = 0;
}

static int FindAchievement(const char *name)
{
	int i;
	for(i = 0; i < m_achievementCount; i++)
	{
		if(strcmp(m_achievements[i], name) == 0)
		{
			return i;
		}
	}
	return -1;
}

static void AddAchievement(const char *name)
{
	char **grown;
	if(FindAchievement(name) >= 0)
	{
		return;
	}
	grown = realloc(m_achievements, sizeof(char *) * (m_achievementCount + 1));
	if(grown == NULL)
	{
		return;
	}
	m_achievements = grown;
	m_achievements[m_achievementCount] = CopyString(name);
	if(m_achievements[m_achievementCount] != NULL)
	{
		m_achievementCount++;
	}
}

static int FindBoard(const char *name)
{
	int i;
	for(i = 0; i < m_boardCount; i++)
	{
		if(strcmp(m_boards[i].name, name) == 0)
		{
			return i;
		}
	}
	return -1;
}

static int AddBoard(const char *name)
{
	Leaderboard *grown;
	int index = FindBoard(name);
	if(index >= 0)
	{
		return index;
	}
	grown = realloc(m_boards, sizeof(Leaderboard) * (m_boardCount + 1));
	if(grown == NULL)
	{
		return -1;
	}
	m_boards = grown;
	m_boards[m_boardCount].name = CopyString(name);
	m_boards[m_boardCount].hasScore = 0;
	m_boards[m_boardCount].score = 0;
	if(m_boards[m_boardCount].name == NULL)
	{
		return -1;
	}
	return m_boardCount++;
}

static void Queue(PendingKind kind, void *callback, int success, uint64_t handle)
{
	if(m_pendingCount == m_pendingCapacity)
	{
		int capacity = m_pendingCapacity == 0 ? 16 : m_pendingCapacity * 2;
		Pending *grown = realloc(m_pending, sizeof(Pending) * capacity);
		if(grown == NULL)
		{
			return;
		}
		m_pending = grown;
		m_pendingCapacity = capacity;
	}
	m_pending[m_pendingCount].kind = kind;
	m_pending[m_pendingCount].callback = callback;
	m_pending[m_pendingCount].success = success;
	m_pending[m_pendingCount].handle = handle;
	m_pendingCount++;
}

static void ResolveStatePath(void)
{
	const char *prefs = getenv("PLAYERPREFS_FILE");
	if(prefs != NULL && prefs[0] != '\0')
	{
		snprintf(m_statePath, sizeof(m_statePath), "%s.steam", prefs);
	}
	else
	{
		const char *home = getenv("HOME");
		snprintf(m_statePath, sizeof(m_statePath), "%s/.config/headless-player/playerprefs.txt.steam",
			home != NULL ? home : ".");
	}
}

/* Makes every folder above path (mkdir -p of its dirname). */
static void MakeParentFolders(const char *path)
{
	char folder[4096];
	char *slash;
	snprintf(folder, sizeof(folder), "%s", path);
	for(slash = strchr(folder + 1, '/'); slash != NULL; slash = strchr(slash + 1, '/'))
	{
		*slash = '\0';
		if(mkdir(folder, 0755) != 0 && errno != EEXIST)
		{
			return;
		}
		*slash = '/';
	}
}

static void LoadState(void)
{
	char line[4096];
	FILE *file = fopen(m_statePath, "r");
	if(file == NULL)
	{
		return;
	}
	while(fgets(line, sizeof(line), file) != NULL)
	{
		line[strcspn(line, "\r\n")] = '\0';
		if(strncmp(line, "achievement ", 12) == 0 && line[12] != '\0')
		{
			AddAchievement(line + 12);
		}
		else if(strncmp(line, "score ", 6) == 0)
		{
			char *end;
			long value = strtol(line + 6, &end, 10);
			if(end != line + 6 && *end == ' ' && end[1] != '\0')
			{
				int index = AddBoard(end + 1);
				if(index >= 0)
				{
					m_boards[index].hasScore = 1;
					m_boards[index].score = (int)value;
				}
			}
		}
	}
	fclose(file);
}

static int SaveState(void)
{
	char temporary[4200];
	FILE *file;
	int i;
	MakeParentFolders(m_statePath);
	snprintf(temporary, sizeof(temporary), "%s.tmp", m_statePath);
	file = fopen(temporary, "w");
	if(file == NULL)
	{
		return 0;
	}
	for(i = 0; i < m_achievementCount; i++)
	{
		fprintf(file, "achievement %s\n", m_achievements[i]);
	}
	for(i = 0; i < m_boardCount; i++)
	{
		if(m_boards[i].hasScore)
		{
			fprintf(file, "score %d %s\n", m_boards[i].score, m_boards[i].name);
		}
	}
	if(fclose(file) != 0 || rename(temporary, m_statePath) != 0)
	{
		remove(temporary);
		return 0;
	}
	return 1;
}

/* Signs in: reads the state file of this PLAYERPREFS_FILE afresh and drops pending callbacks. */
EXPORT int InitSteamAPI(void)
{
	ClearState();
	ResolveStatePath();
	LoadState();
	m_initialized = 1;
	return 1;
}

/* Writes the state and signs out; later calls fail until the next InitSteamAPI. */
EXPORT void ShutdownSteamAPI(void)
{
	if(m_initialized)
	{
		SaveState();
	}
	m_pendingCount = 0;
	m_initialized = 0;
}

EXPORT uint64_t GetSteamID(void)
{
	return m_initialized ? USER_STEAM_ID : 0;
}

EXPORT int ActivateGameOverlay(const char *dialog)
{
	if(!m_initialized)
	{
		return 0;
	}
	printf("[steam overlay] %s\n", dialog);
	fflush(stdout);
	return 1;
}

EXPORT int ActivateGameOverlayToWebPage(const char *url)
{
	if(!m_initialized)
	{
		return 0;
	}
	printf("[steam overlay] web page %s\n", url);
	fflush(stdout);
	return 1;
}

/* Hands back the results queued before this call; ones queued by those callbacks wait for the
   next call. */
EXPORT void RunCallbacks(void)
{
	int count = m_pendingCount;
	int i;
	Pending *due;
	if(count == 0)
	{
		return;
	}
	due = malloc(sizeof(Pending) * count);
	if(due == NULL)
	{
		return;
	}
	memcpy(due, m_pending, sizeof(Pending) * count);
	m_pendingCount = 0;
	for(i = 0; i < count; i++)
	{
		switch(due[i].kind)
		{
			case PENDING_STATS:
				((RequestStatsCallback)due[i].callback)();
				break;
			case PENDING_STORE:
				((StoreStatsCallback)due[i].callback)(due[i].success);
				break;
			case PENDING_FIND:
				((LeaderboardFindResultCallback)due[i].callback)(due[i].success, due[i].handle);
				break;
			case PENDING_UPLOAD:
				((UploadLeaderboardScoreCallback)due[i].callback)(due[i].success);
				break;
		}
	}
	free(due);
}

/* The callback has no result, so it is only called when the stats are there (signed in). */
EXPORT void RequestCurrentStats(RequestStatsCallback callback)
{
	if(m_initialized)
	{
		Queue(PENDING_STATS, (void *)callback, 1, 0);
	}
}

EXPORT int GetAchievement(const char *achievementName)
{
	return m_initialized && FindAchievement(achievementName) >= 0;
}

EXPORT void SetAchievement(const char *achievementName)
{
	if(!m_initialized || FindAchievement(achievementName) >= 0)
	{
		return;
	}
	AddAchievement(achievementName);
	SaveState();
}

EXPORT void ClearAchievement(const char *achievementName)
{
	int index;
	if(!m_initialized)
	{
		return;
	}
	index = FindAchievement(achievementName);
	if(index < 0)
	{
		return;
	}
	free(m_achievements[index]);
	m_achievements[index] = m_achievements[m_achievementCount - 1];
	m_achievementCount--;
	SaveState();
}

EXPORT void StoreStats(StoreStatsCallback callback)
{
	int success = m_initialized && SaveState();
	Queue(PENDING_STORE, (void *)callback, success, 0);
}

EXPORT void FindLeaderboard(const char *leaderboardName, LeaderboardFindResultCallback callback)
{
	int index = -1;
	if(m_initialized)
	{
		index = AddBoard(leaderboardName);
	}
	if(index >= 0)
	{
		Queue(PENDING_FIND, (void *)callback, 1, LEADERBOARD_HANDLE_BASE + (uint64_t)index);
	}
	else
	{
		Queue(PENDING_FIND, (void *)callback, 0, 0);
	}
}

EXPORT void UploadLeaderboardScore(uint64_t leaderboardId, int uploadMethod, int newScore,
	UploadLeaderboardScoreCallback callback)
{
	int success = 0;
	uint64_t index = leaderboardId - LEADERBOARD_HANDLE_BASE;
	if(m_initialized && leaderboardId >= LEADERBOARD_HANDLE_BASE && index < (uint64_t)m_boardCount)
	{
		Leaderboard *board = &m_boards[index];
		if(!board->hasScore || newScore > board->score)
		{
			board->hasScore = 1;
			board->score = newScore;
		}
		success = SaveState();
	}
	Queue(PENDING_UPLOAD, (void *)callback, success, 0);
}
