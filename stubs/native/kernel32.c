/* Stand-in for the kernel32 file calls of the program's serial link (Win32.cs, RS232.cs):
   CreateFileA on "\\.\COMn" opens the simulated instrument of the first generation
   (stubs/instruments) whose state file has com=n in [device]; what is written goes to it and
   its answer is read back. A port that no instrument is on does not exist (error 2), a port
   already open is busy (error 5). Errors are handed back in errno, which Mono reports as the
   last Win32 error.
   Named pipes (BTManager.cs the server, Win32.CreatePipe the client, in two processes): the
   pipe "\\.\pipe\NAME" is the Unix socket obbera-pipe-<uid>-NAME in $TMPDIR (or /tmp),
   in byte mode; one instance (a lock file beside it marks the live server, so a socket left
   by a killed server is replaced). GetLastError gives the error of the calling thread's last
   call here (2: no such pipe, 109: the other end closed, 231: the pipe is busy). */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <fcntl.h>
#include <sys/file.h>
#include <sys/socket.h>
#include <sys/un.h>
#include <unistd.h>

#include "instrument_state.h"
#include "../instruments/obbera_sim.h"

#define FIRST_HANDLE 0x100
#define PORTS 16

typedef struct
{
    int open;
    int port;
    uint32_t baud;
    obbera_sim_link link;
} port;

static port s_ports[PORTS];

#define FIRST_PIPE 0x300
#define PIPES 8
#define ERROR_BROKEN_PIPE 109
#define ERROR_PIPE_BUSY 231

/* A named pipe: the server's listening socket (-1 for a client) and the connected one. */
typedef struct
{
    int open;
    int server;
    int listen_fd;
    int fd;
    int lock_fd;
    char path[108];
} pipe_end;

static pipe_end s_pipes[PIPES];
static __thread int32_t t_last_error;

static int32_t fail(int error)
{
    errno = t_last_error = error;
    return 0;
}

static pipe_end *by_pipe(int32_t handle)
{
    int i = handle - FIRST_PIPE;
    return i >= 0 && i < PIPES && s_pipes[i].open ? &s_pipes[i] : NULL;
}

/* A free pipe slot with the socket path of the pipe name; -1 if there is none. */
static int new_pipe(const char *name)
{
    const char *dir = getenv("TMPDIR"), *base = strrchr(name, '\\');
    int i;
    for (i = 0; i < PIPES && s_pipes[i].open; i++)
        ;
    if (i == PIPES)
        return -1;
    memset(&s_pipes[i], 0, sizeof(pipe_end));
    s_pipes[i].listen_fd = s_pipes[i].fd = s_pipes[i].lock_fd = -1;
    snprintf(s_pipes[i].path, sizeof s_pipes[i].path, "%s/obbera-pipe-%d-%s", dir && *dir ? dir : "/tmp",
             (int)getuid(), base ? base + 1 : name);
    return i;
}

static int32_t open_pipe_client(const char *name)
{
    struct sockaddr_un address = { AF_UNIX };
    int i = new_pipe(name), fd;
    if (i < 0)
        return fail(4), -1;
    snprintf(address.sun_path, sizeof address.sun_path, "%s", s_pipes[i].path);
    fd = socket(AF_UNIX, SOCK_STREAM, 0);
    if (fd < 0 || connect(fd, (struct sockaddr *)&address, sizeof address) != 0)
    {
        if (fd >= 0)
            close(fd);
        return fail(2), -1;
    }
    s_pipes[i].open = 1;
    s_pipes[i].fd = fd;
    return FIRST_PIPE + i;
}

/* The server's socket, waiting for the one client. */
static int listen_pipe(pipe_end *p)
{
    struct sockaddr_un address = { AF_UNIX };
    unlink(p->path);
    snprintf(address.sun_path, sizeof address.sun_path, "%s", p->path);
    p->listen_fd = socket(AF_UNIX, SOCK_STREAM, 0);
    if (p->listen_fd >= 0 && bind(p->listen_fd, (struct sockaddr *)&address, sizeof address) == 0 && listen(p->listen_fd, 1) == 0)
        return 0;
    if (p->listen_fd >= 0)
        close(p->listen_fd);
    p->listen_fd = -1;
    return -1;
}

int32_t CreateNamedPipeA(const char *name, uint32_t open_mode, uint32_t pipe_mode, uint32_t instances,
                         uint32_t out_size, uint32_t in_size, uint32_t timeout, void *security)
{
    char lock_path[120];
    int i = new_pipe(name);
    if (i < 0)
        return fail(4), -1;
    snprintf(lock_path, sizeof lock_path, "%s.lock", s_pipes[i].path);
    s_pipes[i].lock_fd = open(lock_path, O_CREAT | O_RDWR, 0600);
    if (s_pipes[i].lock_fd < 0 || flock(s_pipes[i].lock_fd, LOCK_EX | LOCK_NB) != 0)
    {
        if (s_pipes[i].lock_fd >= 0)
            close(s_pipes[i].lock_fd);
        return fail(ERROR_PIPE_BUSY), -1;
    }
    if (listen_pipe(&s_pipes[i]) != 0)
    {
        close(s_pipes[i].lock_fd);
        return fail(5), -1;
    }
    s_pipes[i].open = 1;
    s_pipes[i].server = 1;
    return FIRST_PIPE + i;
}

int32_t CreateNamedPipe(const char *name, uint32_t open_mode, uint32_t pipe_mode, uint32_t instances,
                        uint32_t out_size, uint32_t in_size, uint32_t timeout, void *security)
{
    return CreateNamedPipeA(name, open_mode, pipe_mode, instances, out_size, in_size, timeout, security);
}

/* Waits for the client; while it is connected, no other client can (the one instance is busy). */
int32_t ConnectNamedPipe(int32_t handle, void *overlapped)
{
    pipe_end *p = by_pipe(handle);
    int fd;
    if (!p || !p->server || (p->listen_fd < 0 && listen_pipe(p) != 0))
        return fail(6);
    fd = accept(p->listen_fd, NULL, NULL);
    close(p->listen_fd);
    p->listen_fd = -1;
    unlink(p->path);
    if (fd < 0)
        return fail(ERROR_BROKEN_PIPE);
    p->fd = fd;
    return 1;
}

int32_t DisconnectNamedPipe(int32_t handle)
{
    pipe_end *p = by_pipe(handle);
    if (!p || !p->server)
        return fail(6);
    if (p->fd >= 0)
    {
        shutdown(p->fd, SHUT_RDWR);
        close(p->fd);
        p->fd = -1;
    }
    return 1;
}

int32_t GetLastError(void)
{
    return t_last_error;
}

static int32_t close_pipe(pipe_end *p)
{
    if (p->fd >= 0)
    {
        shutdown(p->fd, SHUT_RDWR);
        close(p->fd);
    }
    if (p->listen_fd >= 0)
    {
        close(p->listen_fd);
        unlink(p->path);
    }
    if (p->server)
        close(p->lock_fd);
    p->open = 0;
    return 1;
}

static int32_t read_pipe(pipe_end *p, unsigned char *buffer, uint32_t count, uint32_t *read_count)
{
    ssize_t n = p->fd >= 0 ? read(p->fd, buffer, count) : -1;
    *read_count = n > 0 ? (uint32_t)n : 0;
    return n > 0 ? 1 : fail(ERROR_BROKEN_PIPE);
}

static int32_t write_pipe(pipe_end *p, const unsigned char *buffer, uint32_t count, uint32_t *written)
{
    uint32_t done = 0;
    while (p->fd >= 0 && done < count)
    {
        ssize_t n = send(p->fd, buffer + done, count - done, MSG_NOSIGNAL);
        if (n <= 0)
            break;
        done += n;
    }
    *written = done;
    return done == count ? 1 : fail(ERROR_BROKEN_PIPE);
}

static port *by_handle(int32_t handle)
{
    int i = handle - FIRST_HANDLE;
    return i >= 0 && i < PORTS && s_ports[i].open ? &s_ports[i] : NULL;
}

int32_t CreateFileA(const char *name, uint32_t access, uint32_t share, void *security, uint32_t disposition,
                    uint32_t flags, void *template_file)
{
    const char *com = strstr(name, "COM");
    int number, i;
    istate *s;
    if (strstr(name, "\\pipe\\"))
        return open_pipe_client(name);
    if (!com || sscanf(com + 3, "%d", &number) != 1)
    {
        errno = 2;
        return -1;
    }
    for (i = 0; i < PORTS; i++)
        if (s_ports[i].open && s_ports[i].port == number)
        {
            errno = 5;
            return -1;
        }
    for (i = 0; (s = istate_find_nth(OBBERA_SIM_MODELS, i)); i++)
    {
        if (istate_get_int(s, "device", 0, "com", 0) == number)
            break;
        istate_free(s);
    }
    if (!s)
    {
        errno = 2;
        return -1;
    }
    for (i = 0; i < PORTS && s_ports[i].open; i++)
        ;
    if (i == PORTS)
    {
        istate_free(s);
        errno = 4;
        return -1;
    }
    char channel[16];
    memset(&s_ports[i], 0, sizeof(port));
    s_ports[i].open = 1;
    s_ports[i].port = number;
    snprintf(channel, sizeof channel, "com%d", number);
    obbera_sim_open(&s_ports[i].link, channel, OBBERA_SIM_MODELS, istate_get(s, "device", 0, "serial"));
    istate_free(s);
    return FIRST_HANDLE + i;
}

int32_t CloseHandle(int32_t handle)
{
    port *p = by_handle(handle);
    if (by_pipe(handle))
        return close_pipe(by_pipe(handle));
    if (!p)
        return 0;
    obbera_sim_close(p->link.channel);
    p->open = 0;
    return 1;
}

/* DCB: length, baud rate, ... (Win32.DCB) */
int32_t GetCommState(int32_t handle, uint32_t *dcb)
{
    port *p = by_handle(handle);
    if (!p)
        return 0;
    dcb[1] = p->baud ? p->baud : 9600;
    return 1;
}

int32_t SetCommState(int32_t handle, const uint32_t *dcb)
{
    port *p = by_handle(handle);
    if (!p || dcb[1] == 0 || dcb[1] > 921600)
        return 0;
    p->baud = dcb[1];
    return 1;
}

int32_t SetCommTimeouts(int32_t handle, const void *timeouts)
{
    return by_handle(handle) != NULL;
}

int32_t PurgeComm(int32_t handle, uint32_t flags)
{
    port *p = by_handle(handle);
    if (!p)
        return 0;
    if (flags & 0x0008)
        p->link.queued = 0;
    return 1;
}

int32_t WriteFile(int32_t handle, const unsigned char *buffer, uint32_t count, uint32_t *written, void *overlapped)
{
    port *p = by_handle(handle);
    if (by_pipe(handle))
        return write_pipe(by_pipe(handle), buffer, count, written);
    if (!p)
        return 0;
    obbera_sim_write(&p->link, buffer, count);
    *written = count;
    return 1;
}

int32_t ReadFile(int32_t handle, unsigned char *buffer, uint32_t count, uint32_t *read, void *overlapped)
{
    port *p = by_handle(handle);
    if (by_pipe(handle))
        return read_pipe(by_pipe(handle), buffer, count, read);
    if (!p)
        return 0;
    *read = obbera_sim_read(&p->link, buffer, count);
    return 1;
}
